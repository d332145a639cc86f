/*
 * Shows error windows: a GenericErrorDialogue built from Prefabs.GenericError and opened with the
 * data, closed and destroyed once its OK action has run. The standard window shows a failed
 * service's title and body with a retry button that runs the service's Retry.
 */
using Svelto.Context;
using Svelto.ServiceLayer;
using UnityEngine;

internal static class ErrorWindow
{
    private static GameObjectFactory factory;

    public static void Init(GameObjectFactory gameObjectFactory)
    {
        factory = gameObjectFactory;
    }

    public static void ShowErrorWindow(GenericErrorData data)
    {
        GenericErrorDialogue dialogue = factory.Build(Prefabs.GenericError).GetComponent<GenericErrorDialogue>();
        data.onOkClicked += delegate
        {
            dialogue.Close();
            Object.Destroy(dialogue.gameObject);
        };
        dialogue.Open(data);
    }

    public static void ShowStandardErrorWindow(ServiceBehaviour behaviour)
    {
        ShowErrorWindow(new GenericErrorData(behaviour.errorTitle, behaviour.errorBody, StringDecoder.GetString(-62488701), behaviour.Retry));
    }
}
