using System;

/// <summary>
/// Shop contract: open and closed listeners, opening, and setting the view, offer and currency.
/// </summary>
internal interface IShopController {
    void AddOpenedListener(Action listener);
    void AddClosedListener(Action listener);
    void Open();
    void SetView(IGalaxyCashATMView view);
    void SetOffer(LobbyInvite offer);
    void SetCurrency(RealMoneyCurrency currency);
}
