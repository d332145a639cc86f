/*
 * Starts a coin purchase described by an injected LobbyInvite and takes one of two paths by its
 * Kind. For Steam, Execute registers a one-shot Steamworks callback for the micro-transaction
 * authorization response and then runs the base service, which uses the message from SetupMessage;
 * the callback turns the response into success with the order id or a STEAM_AUTHORIZATION_FAILED
 * failure. For any other kind, it asks PayVault for buy-coins info through a connected client and
 * opens the returned URL. Inject must be called before Execute, since both paths read purchase.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class BuyCoinsService : BaseService, Svelto.ServiceLayer.IAnswerOnComplete<SteamPurchaseOrder>, IBuyCoinsRequest
{
    private Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t> authorizationCallback;
    private LobbyInvite purchase;

    public BuyCoinsService() => this._serviceBehaviour = new ServiceBehaviour(ServiceCodes.BUY_GC, 0);

    public IServiceRequest SetAnswer(IServiceAnswer<SteamPurchaseOrder> answer)
    {
        this._answer = answer;
        return (IServiceRequest)this;
    }

    public void Inject(LobbyInvite purchase) => this.purchase = purchase;

    protected override Message SetupMessage()
    {
        // HostName is parsed as a float and scaled by 100 before being sent as text, e.g. "1.5"
        // becomes "150"; float.Parse uses the current culture and throws on non-numeric text.
        Message message = Message.Create(StringDecoder.GetString(-62466592), (object)(int)this.purchase.Kind, (object)this.purchase.SteamId.m_SteamID.ToString(), (object)this.purchase.Title, (object)this.purchase.Subtitle, (object)(float.Parse(this.purchase.HostName) * 100f).ToString(), (object)this.purchase.SessionId, (object)this.purchase.JoinCode);
        return message;
    }

    public override void Execute()
    {
        if (this.purchase.Kind == LobbyInvite.InviteKind.Steam)
        {
            this.authorizationCallback = new Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t>(new Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t>.DispatchDelegate(response =>
           {
               // Unregistering before anything else makes this handler run once per Execute.
               this.authorizationCallback.Unregister();
               if (response.m_bAuthorized == (byte)1)
               {
                   // Without a typed answer or a succeed handler, an authorized result is dropped
                   // silently.
                   if (!(this._answer is IServiceAnswer<SteamPurchaseOrder> serviceAnswer) || serviceAnswer.succeed == null)
                       return;
                   SteamPurchaseOrder result = new SteamPurchaseOrder();
                   result.orderId = response.m_ulOrderID;
                   serviceAnswer.succeed(result);
               }
               else
               {
                   if (this._answer == null || this._answer.failed == (Action<ServiceBehaviour>)null)
                       return;
                   this._answer.failed(new ServiceBehaviour(ServiceCodes.STEAM_AUTHORIZATION_FAILED, (string)StringDecoder.GetString(-62488694), 0));
               }
           }), false, true);
            base.Execute();
        }
        else
        {
            // Retry re-runs Execute, so a retried request goes through the Kind check again.
            this._serviceBehaviour.Retry = (Action)(() => this.Execute());
            ConnectionManager.GetInstance().RunWithClient(new Action<Client>(this.RequestPaymentInfo));
        }
    }

    private void RequestPaymentInfo(Client client)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(StringDecoder.GetString(-62466682), this.purchase.Title);
        dictionary.Add(StringDecoder.GetString(-62500961), this.purchase.Subtitle);
        dictionary.Add(StringDecoder.GetString(-62466633), this.purchase.SessionId);
        // SessionId is sent under two different keys.
        dictionary.Add(StringDecoder.GetString(-62466649), this.purchase.SessionId);
        dictionary.Add(StringDecoder.GetString(-62500947), StringDecoder.GetString(-62466992));
        dictionary.Add(StringDecoder.GetString(-62466997), StringDecoder.GetString(-62466947));
        Dictionary<string, string> savedBuyData = dictionary;
        // Only inside the Unity editor, one more decoded entry is added or overwritten.
        if (Application.isEditor)
            savedBuyData[StringDecoder.GetString(-62466954)] = StringDecoder.GetString(-62501947);
        // GC_PURCHASE picks one decoded provider string and every other kind picks the other; the
        // reply must contain the matching key, or the indexer throws KeyNotFoundException.
        client.PayVault.GetBuyCoinsInfo(this.purchase.Kind != LobbyInvite.InviteKind.GC_PURCHASE ? StringDecoder.GetString(-62467047) : StringDecoder.GetString(-62466972), savedBuyData, (Callback<Dictionary<string, string>>)(info =>
       {
           if (this.purchase.Kind == LobbyInvite.InviteKind.GC_PURCHASE)
               Application.OpenURL(info[StringDecoder.GetString(-62467068)]);
           else
               Application.OpenURL(info[StringDecoder.GetString(-62467020)] + StringDecoder.GetString(-62467038));
       }), new Callback<PlayerIOError>(this.OnPlayerIOError));
    }

    protected override void ParseData(Message message)
    {
    }

    private void OnError(Exception error) => this.ReportFailure(error, false);

    /// <summary>
    /// Logging and the failure report are pushed to the main thread; PlayerIO errors arrive here
    /// with canRetry false.
    /// </summary>
    private void ReportFailure(Exception error, bool canRetry) => MainThreadCaller.Instance.PushAction((Action)(() =>
   {
       Debug.LogError((object)(StringDecoder.GetString(-62466619) + error.Message));
       Debug.LogError((object)(StringDecoder.GetString(-62495547) + error.StackTrace));
       this._serviceBehaviour.Failed((Exception)error, this._answer, canRetry);
   }));

    private void OnPlayerIOError(PlayerIOError error) => this.OnError((Exception)error);
}
