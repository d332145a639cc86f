/*
 * The pause menu of the scene: it registers itself with the pause menu controller on Start and
 * starts hidden. It shows the menu of the given type and, when asked, its quit question (the part
 * that holds its Confirm and Cancel buttons), and tells the controller which of its buttons was
 * clicked.
 */
using System;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

public sealed class PauseMenuWidget : MonoBehaviour, IChainListener
{
    internal MenuType menuType;
    public GameObject confirmQuitDialog;

    [Inject]
    internal IPauseMenuController Controller { private get; set; }

    void Start()
    {
        Controller.pauseMenu = this;
        Hide();
    }

    public void Listen<T>(T message)
    {
        if (message is ButtonType)
            Controller.Clicked((ButtonType)Convert.ToInt32(message));
    }

    public void Show(MenuType type)
    {
        menuType = type;
        gameObject.SetActive(true);
    }

    public void ShowConfirmQuitDialog(bool show)
    {
        confirmQuitDialog.SetActive(show);
    }

    public void Hide()
    {
        confirmQuitDialog.SetActive(false);
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
