/*
 * The garage scene's other view behaviours under the context, one child each, that the garage's
 * screens and presenters look up: the host adds them to the garage root before EditorContext, as
 * the scene would hold them. The rewards and level-up widgets get their panel animation, and each
 * view but the social ones a child for each of its labels, sliders, sprites and panels.
 */
using System;
using System.Reflection;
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
        typeof(HintSystemData), typeof(LevelUpWidget), typeof(HUDPlayerLevelUpdater), typeof(HUDPlayerLevelProgress),
        typeof(HUDCPUPowerGauge)
    };

    // The social views, whose parts the social screens set up themselves.
    static readonly Type[] Social = { typeof(FriendLayout), typeof(FriendsLeaderboardView), typeof(PlatoonLayout), typeof(PlatoonPlayerList) };

    public static void Add(GameObject root)
    {
        foreach (Type view in Views)
        {
            GameObject child = new GameObject(view.Name);
            child.transform.parent = root.transform;
            if (view == typeof(LevelRewardsWidget) || view == typeof(LevelUpWidget))
                new GameObject("Panel").AddComponent<Animation>().transform.parent = child.transform;
            Component added = child.AddComponent(view);
            if (Array.IndexOf(Social, view) < 0)
                Parts(added);
        }
    }

    // A child, named as the field, for each label, slider, sprite and panel field of the view.
    static void Parts(Component view)
    {
        foreach (FieldInfo field in view.GetType().GetFields())
        {
            if (field.FieldType != typeof(GameObject) && field.FieldType != typeof(UILabel) && field.FieldType != typeof(UISlider) && field.FieldType != typeof(UISprite)) continue;
            GameObject part = new GameObject(field.Name);
            part.transform.parent = view.transform;
            field.SetValue(view, field.FieldType == typeof(GameObject) ? part : (object)part.AddComponent(field.FieldType));
        }
    }
}
