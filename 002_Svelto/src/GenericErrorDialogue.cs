/*
 * An error dialogue of the scene: Open shows the texts of the error data it is given until Close
 * hides it.
 */
using UnityEngine;

public sealed class GenericErrorDialogue : MonoBehaviour
{
    internal GenericErrorData shownData;

    public bool isOpen
    {
        get { return gameObject.activeSelf; }
    }

    internal void Open(GenericErrorData data)
    {
        shownData = data;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
