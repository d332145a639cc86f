/*
 * The battle's pause menu screen: showing it opens the pause widget on the battle's menu and
 * pauses the battle through the bound ListenerBase; hiding it closes the widget and resumes.
 * Quit asks for confirmation, Confirm quits the game, Cancel closes the question.
 */
using Fabric;
using Svelto.IoC;

internal abstract class BattlePauseMenu : ScreenBase, IPauseMenuController
{
    private PauseMenuWidget _pauseMenuWidget;
    private readonly MenuType _menuType;

    protected BattlePauseMenu(MenuType menuType)
    {
        _menuType = menuType;
    }

    [Inject]
    public ApplicationQuitter NavigationService { private get; set; }

    [Inject]
    public ListenerBase MenuVisibility { private get; set; }

    public PauseMenuWidget pauseMenu
    {
        set { _pauseMenuWidget = value; }
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.PauseMenu;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.OffScreen;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }

    public bool IsModal()
    {
        return true;
    }

    public ScreenResult ShowScreen()
    {
        _pauseMenuWidget.Show(_menuType);
        MenuVisibility.SetPaused(true);
        return ScreenResult.Opened;
    }

    public bool HideScreen()
    {
        _pauseMenuWidget.Hide();
        MenuVisibility.SetPaused(false);
        return true;
    }

    public bool IsScreenActive()
    {
        return _pauseMenuWidget.IsActive();
    }

    public void Clicked(ButtonType buttonType)
    {
        if (buttonType == ButtonType.QuitGame)
        {
            EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            _pauseMenuWidget.ShowConfirmQuitDialog(true);
        }
        if (buttonType == ButtonType.Confirm)
        {
            EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            NavigationService.Quit();
        }
        if (buttonType == ButtonType.Cancel)
        {
            EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            _pauseMenuWidget.ShowConfirmQuitDialog(false);
        }
    }
}
