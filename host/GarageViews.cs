/*
 * The garage scene's other view behaviours under the context, one child each, that the garage's
 * screens and presenters look up: the host adds them to the garage root before EditorContext, as
 * the scene would hold them. The rewards widget gets its panel animation and a child for each of
 * its labels, sprites and panels.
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
        Parts(root.transform.Find("LevelRewardsWidget").gameObject);
        new GameObject("Panel").AddComponent<Animation>().transform.parent = root.transform.Find("LevelRewardsWidget");
    }

    // A child, named as the field, for each label, sprite and panel field of the view.
    static void Parts(GameObject view)
    {
        foreach (Component component in view.GetComponents<MonoBehaviour>())
            foreach (FieldInfo field in component.GetType().GetFields())
            {
                if (field.FieldType != typeof(GameObject) && field.FieldType != typeof(UILabel) && field.FieldType != typeof(UISprite)) continue;
                GameObject part = new GameObject(field.Name);
                part.transform.parent = view.transform;
                field.SetValue(component, field.FieldType == typeof(GameObject) ? part : (object)part.AddComponent(field.FieldType));
            }
    }
}
