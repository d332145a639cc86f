/*
 * Routes cart button messages from the depot UI into the injected CubeSaleInventory. Listen
 * ignores every message except AddCartButtonData, and sends SellSC requests to SellButton and
 * every other currency to BuyButton. Both paths play a Fabric select or error sound and then
 * redraw the DepotCartLayout found on this GameObject in Start, so a message must not arrive
 * before Start has run.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;
using Svelto.IoC;

public sealed class DepotCartListener : MonoBehaviour, IChainListener
{
    private DepotCartLayout _layout;

    // ==================================================================
    // ------------------------------------------------------ Unity Events

    void Start()
    {
        _layout = GetComponent<DepotCartLayout>();
    }

    // ==================================================================
    // Methods
    // ------------------------------------------------- Public or Internal


    public void Listen<T>(T message)
    {
        if (message is AddCartButtonData)
        {
            AddCartButtonData newMessage = message as AddCartButtonData;

            if (newMessage.currencyType == CurrencyType.SellSC)
                SellButton(newMessage);
            else
                BuyButton(newMessage);
        }
    }

    // --------------------------------------------------- Private Methods

    void BuyButton(AddCartButtonData message)
    {
        // When the inventory refuses the cube outright, nothing happens: no count change, no sound
        // and no redraw.
        if (_cartManager.CanAddToCart(message))
        {
            // The count is changed first and checked afterwards because CanAffordAll judges the
            // whole cart, so the new amount must already be in it. If adding 3 makes CanAffordAll
            // false, the next branch applies -3 to undo exactly this change.
            _cartManager.ChangeBuyCount(message.cubeType, message.numberToAdd, message.currencyType);

            if (!_cartManager.CanAffordAll())
            {
                _cartManager.ChangeBuyCount(message.cubeType, -1 * message.numberToAdd, message.currencyType);
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonError));
            }
            else
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            
            _layout.UpdateCartLayout();
        }
    }

    void SellButton(AddCartButtonData message)
    {
        if (_cartManager.CanAddToCart(message))
        {
            // Selling checks with CanSpend before changing anything, so a refused sale leaves the
            // counts untouched and needs no undo step.
            if (!_cartManager.CanSpend(message.cubeType, message.numberToAdd))
            {
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonError));
            }
            else
            {
                _cartManager.ChangeSellCount(message.cubeType, message.numberToAdd);
                Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
            }

            // The layout redraws even after a refused sale, matching the buy path.
            _layout.UpdateCartLayout();
        }
    }



    // ==================================================================
    // Fields
    // ----------------------------------------------------- Injected

    CubeSaleInventory _cartManager;

    [Inject]
    internal CubeSaleInventory Cart { private get { return _cartManager; } set { _cartManager = value; } }

}
