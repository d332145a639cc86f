/*
 * The views of the garage's shop screens that the scene holds under the context, for the host to
 * add to the garage root before EditorContext: the loading-icon, loading-dialog and error prefabs, the top bar,
 * the wallet totals, the cube depot with its category tabs, widget template and cart, the tech
 * tree with its node template, state prefabs and tech-point trade panel, the unlock dialog, the
 * hint popup and the insufficient-funds dialog. The error prefab has its OK button.
 */
using UnityEngine;
using static SceneObjects;

public static class GarageShopViews
{
    public static void Add(GameObject root)
    {
        Prefabs(root);
        Add<UITechTreeHintPopup>(root, "HintPopup");
        Add<InsufficientFundsDialog>(root, "FundsDialog");
        UnlockDialog(root);
        Add<TopBar>(root, "TopBar");
        WalletWidget wallet = Add<WalletWidget>(root, "Wallet");
        wallet.rpTotalLabel = Add<UILabel>(wallet.gameObject, "RP");
        wallet.gcTotalLabel = Add<UILabel>(wallet.gameObject, "GC");
        Depot(root);
        TechTree(root);
    }

    static void Prefabs(GameObject root)
    {
        LoadingScreenSelector prefabs = Add<LoadingScreenSelector>(root, "Prefabs");
        GameObject loading = new GameObject(global::Prefabs.ServiceLoadingIcon);
        loading.AddComponent<GenericLoadingScreen>();
        GameObject dialog = new GameObject(global::Prefabs.GenericLoadingDialog);
        dialog.AddComponent<GenericLoadingScreen>();
        GameObject error = new GameObject(global::Prefabs.GenericError);
        error.AddComponent<GenericErrorDialogue>();
        Add<UIGenericButtonBroadcaster>(error, "Confirm").buttonType = ButtonType.Confirm;
        loading.SetActive(false);
        dialog.SetActive(false);
        error.SetActive(false);
        prefabs.loadingScreens = new GameObject[] { loading, dialog, error };
    }

    static void Depot(GameObject root)
    {
        GameObject depot = Add<CubeDepot2>(root, "Depot").gameObject;

        CubeDepotLayout layout = Add<CubeDepotLayout>(depot, "Layout");
        layout.cubeWidgetSize = new Vector2(100, 100);
        layout.panel = Add<UIPanel>(layout.gameObject, "Panel").gameObject;
        layout.panel.AddComponent<UISliderPanelMover>();
        layout.slider = Add<UISlider>(layout.gameObject, "Slider");
        layout.toggleButtonGroup = Add<UIToggleButtonGroup>(layout.gameObject, "Tabs");
        Tab(layout.toggleButtonGroup.gameObject, "Chassis", CubeCategory.Chassis);
        Tab(layout.toggleButtonGroup.gameObject, "Driving", CubeCategory.Driving);
        Tab(layout.toggleButtonGroup.gameObject, "Hardware", CubeCategory.Hardware);
        DepotCubeButton widget = Add<DepotCubeButton>(layout.panel, "Widget");
        widget.nameLabel = Add<UILabel>(widget.gameObject, "Name");
        widget.softCurrencyLabel = Add<UILabel>(widget.gameObject, "RPPrice");
        widget.hardCurrencyLabel = Add<UILabel>(widget.gameObject, "GCPrice");
        widget.numberOwnesLabel = Add<UILabel>(widget.gameObject, "Owned");
        widget.cubeSprite = Add<UISprite>(widget.gameObject, "Sprite");
        widget.rpButton = Add<AddCartButton>(widget.gameObject, "RP").gameObject;
        Add<AddCartButton>(widget.gameObject, "GC").currencyType = CurrencyType.HC;
        widget.sellButton = Add<AddCartButton>(widget.gameObject, "Sell").gameObject;
        widget.sellButton.GetComponent<AddCartButton>().currencyType = CurrencyType.SellSC;
        layout.cubeWidget = widget.gameObject;

        DepotCartLayout cart = Add<DepotCartLayout>(depot, "Cart");
        cart.gameObject.AddComponent<DepotCartListener>();
        cart.cartLine = Add<UILabel>(Child(cart.gameObject, "Lines"), "Line");
        cart.totalSC = Add<UILabel>(cart.gameObject, "TotalRP");
        cart.totalHC = Add<UILabel>(cart.gameObject, "TotalGC");
        cart.totalSell = Add<UILabel>(cart.gameObject, "TotalSell");
        UIGenericButtonBroadcaster purchase = Add<UIGenericButtonBroadcaster>(cart.gameObject, "Purchase");
        purchase.buttonType = ButtonType.Purchase;
        purchase.listener = cart.transform;
    }

    static void Tab(GameObject tabs, string name, CubeCategory category)
    {
        UICubeCategoryButton tab = Add<UICubeCategoryButton>(tabs, name);
        tab.cubeCategory = category;
        tab.gameObject.AddComponent<UIToggleButtonBroadcaster>();
    }

    static void TechTree(GameObject root)
    {
        GameObject tree = Add<TechTree>(root, "TechTree").gameObject;

        TechTreeLayout layout = Add<TechTreeLayout>(tree, "Layout");
        layout.nodeSpacing = new Vector2(120, 120);
        TechTreeCubeButton node = Add<TechTreeCubeButton>(layout.gameObject, "Node");
        node.gameObject.AddComponent<UnlockTTNodeListener>();
        node.purchasedState = NodeState("Purchased");
        node.unlockableState = NodeState("Unlockable");
        node.unlockableState.AddComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.UnlockTechTreeNode;
        node.lockedState = NodeState("Locked");
        node.nonPremiumState = NodeState("Countdown");
        node.nonPremiumState.GetComponent<TechTreeItemState>().premiumCountdown = node.nonPremiumState.AddComponent<UILabel>();
        layout.cubeButton = node.gameObject;

        TechPointsTradeView trade = Add<TechPointsTradeView>(tree, "Trade");
        trade.uberTechPointsItem = Add<UILabel>(trade.gameObject, "Uber");
        trade.transactionGcItem = Add<UILabel>(trade.gameObject, "Cost");
        trade.transactionExchangedTPsItem = Add<UILabel>(trade.gameObject, "Count");
        trade.startTransactionButton = Add<UIButton>(trade.gameObject, "Start");
        Add<UIGenericButtonBroadcaster>(trade.gameObject, "Confirm").buttonType = ButtonType.Confirm;
        TechPointsTradeTierView tier = Add<TechPointsTradeTierView>(trade.gameObject, "Tier1");
        tier.tierValue = 1;
        tier.techPointsLabel = tier.gameObject.AddComponent<UILabel>();
        Add<UIGenericButtonBroadcaster>(tier.gameObject, "Exchange").buttonType = ButtonType.TechPointExchange;
    }

    // A node state prefab: its name label and sprite on the prefab itself.
    static GameObject NodeState(string name)
    {
        GameObject state = new GameObject(name);
        state.SetActive(false);
        TechTreeItemState item = state.AddComponent<TechTreeItemState>();
        item.nameLabel = state.AddComponent<UILabel>();
        item.cubeSprite = state.AddComponent<UISprite>();
        return state;
    }

    static void UnlockDialog(GameObject root)
    {
        UnlockTechTreeNodeDialog dialog = Add<UnlockTechTreeNodeDialog>(root, "UnlockDialog");
        GameObject d = dialog.gameObject;
        dialog.unlockCancelButton = Child(d, "Cancel");
        dialog.unlockCancelButton.AddComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.Cancel;
        dialog.unlockWithUberButton = Add<UIButton>(d, "Uber");
        dialog.unlockWithUberButton.gameObject.AddComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.UnlockNodeUberTp;
        dialog.unlockWithTierTpButton = Add<UIButton>(d, "Tier");
        dialog.unlockWithTierTpButton.gameObject.AddComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.UnlockNodeTierTp;
        dialog.chooseMessage = Child(d, "Choose");
        dialog.oneOptionMessage = Child(d, "OneOption");
        dialog.insufficientTokensMessage = Child(d, "Insufficient");
        dialog.confirmationDialogCubeSprite = Add<UISprite>(d, "Sprite");
        dialog.confirmationDialogTierLabel = Add<UILabel>(d, "Tier1");
        dialog.confirmationDialogTpCostLabel = Add<UILabel>(d, "Cost1");
        dialog.uberButtonTpCostLabel = Add<UILabel>(d, "Cost2");
        dialog.tierTechButtonTpCostLabel = Add<UILabel>(d, "Cost3");
        dialog.cubeTierLabel = Add<UILabel>(d, "Tier2");
        dialog.tierTechPointLabel = Add<UILabel>(d, "Tier3");
        dialog.confirmationDialogCubeName = Add<UILabel>(d, "Name");
    }
}
