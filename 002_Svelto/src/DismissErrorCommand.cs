/*
 * Run once an error (or end-of-battle) dialogue is done with: closes the open screens through
 * the screen manager, which restores the top bar, shortcuts and cursor.
 */
using Svelto.IoC;

internal sealed class DismissErrorCommand : ICommand
{
    [Inject]
    public GuiScreenManager ScreenManager { private get; set; }

    public void Execute()
    {
        ScreenManager.RequestScreen(GuiScreens.None, GuiInputType.Hide);
    }
}
