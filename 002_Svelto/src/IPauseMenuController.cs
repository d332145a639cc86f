/// <summary>
/// Pause menu controller that is given its widget and told which ButtonType was clicked.
/// </summary>
public interface IPauseMenuController
{
    PauseMenuWidget pauseMenu { set; }

    void Clicked(ButtonType buttonType);
}
