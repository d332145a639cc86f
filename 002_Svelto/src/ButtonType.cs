/// <summary>
/// Button actions passed as values, for example to IPauseMenuController.Clicked. Members take
/// implicit values from Close at 0 to NextPage at 34, so inserting a member mid-list shifts
/// every later value.
/// </summary>
public enum ButtonType
{
    Close,
    ShowAPanel,
    GetGCYes,
    GetGCNo,
    ResetSlider,
    HideAPanel,
    UnlockTechTreeNode,
    UpdatePanel,
    QuitGame,
    Confirm,
    Cancel,
    Purchase,
    SelectRobot,
    BuyGCPayPal,
    BuyGCSuperRewards,
    Teleport,
    EnteBattle,
    BuyGC,
    BuyRP,
    SettingsOk,
    SettingsCancel,
    SettingsConfirmOk,
    SettingsConfirmCancel,
    InviteUser,
    LeavePlatoon,
    ZoomInHexTechMap,
    ZoomOutHexTechMap,
    UnlockNodeUberTp,
    UnlockNodeTierTp,
    TechPointExchange,
    BuyGCSteam,
    BeginBuyRobot,
    ConfirmBuyRobot,
    PreviousPage,
    NextPage
}
