/*
 * The cube depot screen: the depot panel of the scene (CubeDepot2) registers itself as its view;
 * showing and hiding the screen shows and hides the panel, and it is open while the panel is.
 */
using Framework.ES;

internal sealed class StoreScreen : ScreenBase, IComponent
{
    public CubeDepot2 DepotView;

    public GuiScreens GetScreen()
    {
        return GuiScreens.CubeDepot;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.FullScreenInterface;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyGUINoSwitching;
    }

    public bool IsModal()
    {
        return true;
    }

    public ScreenResult ShowScreen()
    {
        DepotView.Show();
        return ScreenResult.Opened;
    }

    public bool HideScreen()
    {
        DepotView.Hide();
        return true;
    }

    public bool IsScreenActive()
    {
        return DepotView.IsActive();
    }
}
