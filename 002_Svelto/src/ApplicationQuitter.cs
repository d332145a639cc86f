/*
 * Quits the application when the pause menu asks for it.
 */
using UnityEngine;

internal sealed class ApplicationQuitter
{
    public void Quit()
    {
        Application.Quit();
    }
}
