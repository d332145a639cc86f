/*
 * The garage scene's other view behaviours under the context, one child each, that the garage's
 * screens and presenters look up: the host adds them to the garage root before EditorContext, as
 * the scene would hold them.
 */
using System;
using UnityEngine;

public static class GarageViews
{
    static readonly Type[] Views =
    {
        typeof(ControlsScreen), typeof(AutoRepairDialog), typeof(LevelRewardsWidget), typeof(HintSystemWidget),
        typeof(SettingsScreen), typeof(PauseMenuWidget), typeof(BattleCountdownScreen), typeof(RobotShopView),
        typeof(GenericInfoDialogue), typeof(RangeUpWidget), typeof(BuyPremiumView), typeof(GarageView),
        typeof(GaragePropActivator), typeof(CameraPreviewView), typeof(MothershipHealthBarView),
        typeof(RepairTimerDisplay), typeof(SellRobotDialog), typeof(SellRobotListener), typeof(FriendLayout),
        typeof(FriendsLeaderboardView), typeof(PlatoonLayout), typeof(PlatoonPlayerList), typeof(FirstVictoryBonusView),
        typeof(HintSystemData)
    };

    public static void Add(GameObject root)
    {
        foreach (Type view in Views)
        {
            GameObject child = new GameObject(view.Name);
            child.transform.parent = root.transform;
            child.AddComponent(view);
        }
    }
}
