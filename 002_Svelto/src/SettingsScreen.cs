/*
 * The settings panel of the scene: it registers itself with the SettingsScreenComponent on Start
 * and starts hidden.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class SettingsScreen : MonoBehaviour
{
    [Inject]
    internal SettingsScreenComponent Screen { private get; set; }

    void Start()
    {
        Screen.Screen = this;
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
