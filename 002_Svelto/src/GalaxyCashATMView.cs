/*
 * The Galaxy Cash ATM of the scene: it registers itself with the shop controller on Start and
 * starts hidden. It lists the price points it is given, a button each named as the point's id,
 * with the currency it is shown in; a click on one buys that point (its amount, price and id)
 * through Steam when switched to Steam, else through PayVault's page.
 */
using System.Collections.Generic;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

internal sealed class GalaxyCashATMView : MonoBehaviour, IGalaxyCashATMView, IChainRoot, IChainListener
{
    internal GalaxyCashEntryPointTable entryPoints;
    internal string shownCurrency;
    internal bool onSteam;

    [Inject]
    internal IShopController Shop { private get; set; }

    void Start()
    {
        Shop.SetView(this);
        Hide();
    }

    public void DisplayGalaxyCashEntryPoints(GalaxyCashEntryPointTable table, string currencyView, string currency)
    {
        entryPoints = table;
        shownCurrency = currencyView;
        foreach (string id in table.table.Keys)
            DispatchUIMessageOnClick.AddTo(transform, id, id);
    }

    public void Listen<T>(T message)
    {
        string id = message as string;
        if (id == null || entryPoints == null)
            return;
        Dictionary<string, string> entry = entryPoints.table[id];
        LobbyInvite.InviteKind kind = onSteam ? LobbyInvite.InviteKind.Steam : LobbyInvite.InviteKind.GC_PURCHASE;
        Shop.SetOffer(new LobbyInvite(kind, entry[StringDecoder.GetString(-62506694)], entry[StringDecoder.GetString(-62506538)], id));
    }

    public void SwitchToSteam()
    {
        onSteam = true;
    }

    public void SwitchToStandard()
    {
        onSteam = false;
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
