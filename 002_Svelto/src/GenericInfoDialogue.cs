/*
 * The info dialog of the scene: it registers itself with the InfoDialogController on Start and
 * shows the texts of the error data it is opened with until it is closed.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class GenericInfoDialogue : MonoBehaviour
{
    internal GenericErrorData shownData;

    [Inject]
    internal InfoDialogController Controller { private get; set; }

    public bool isOpen
    {
        get { return gameObject.activeSelf; }
    }

    void Start()
    {
        Controller.SetDialogue(this);
        Close();
    }

    public void Open(GenericErrorData data)
    {
        shownData = data;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
