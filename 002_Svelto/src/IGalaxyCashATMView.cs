/// <summary>
/// View that shows GalaxyCash entry points from a table with currency labels, switches between two
/// modes, and shows or hides itself.
/// </summary>
internal interface IGalaxyCashATMView
{
    void DisplayGalaxyCashEntryPoints(GalaxyCashEntryPointTable table, string currencyView, string currency);

    void SwitchToSteam();

    void SwitchToStandard();

    void Show();

    void Hide();

    bool IsActive();
}
