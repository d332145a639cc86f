/*
 * The garage scene's other view behaviours under the context, one child each, that the garage's
 * screens and presenters look up: the host adds them to the garage root before EditorContext, as
 * the scene would hold them. The rewards and level-up widgets get their panel animation (the panels
 * their opening and closing clips, empty as no art is here), and each view a child for each of its
 * widgets and panels; the auto-repair dialog gets its RP, GC and cancel buttons, the info dialog
 * its OK (Confirm) button; the hint data holds one hint, shown after an edit of a damaged robot
 * (the one hint event the garage raises), its text the event's name. The pause menu gets its quit
 * button, its quit question the confirm and cancel buttons; the robot shop its buy, confirm, cancel
 * and close buttons; the garage panel its rename (Confirm) and buy (Purchase) buttons; the premium
 * dialogs their Confirm (the views add a button for each robot, slot, offer and Galaxy Cash price
 * point they list). The social views are in SocialViews.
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
        typeof(RepairTimerDisplay), typeof(SellRobotDialog), typeof(SellRobotListener), typeof(FirstVictoryBonusView),
        typeof(HintSystemData), typeof(LevelUpWidget), typeof(HUDPlayerLevelUpdater), typeof(HUDPlayerLevelProgress),
        typeof(HUDCPUPowerGauge), typeof(GalaxyCashATMView)
    };

    public static void Add(GameObject root)
    {
        foreach (Type view in Views)
        {
            GameObject child = new GameObject(view.Name);
            child.transform.parent = root.transform;
            if (view == typeof(LevelRewardsWidget) || view == typeof(LevelUpWidget))
                new GameObject("Panel").AddComponent<Animation>().transform.parent = child.transform;
            Parts(child.AddComponent(view));
        }
        Buttons(root.transform.Find("AutoRepairDialog"), ButtonType.BuyRP, ButtonType.BuyGC, ButtonType.Cancel);
        LevelRewardsWidget rewards = root.transform.Find("LevelRewardsWidget").GetComponent<LevelRewardsWidget>();
        rewards.GetComponentInChildren<Animation>().AddClip(new AnimationClip(), rewards.openingAnimationName);
        rewards.GetComponentInChildren<Animation>().AddClip(new AnimationClip(), rewards.closingAnimationName);
        LevelUpWidget levelUp = root.transform.Find("LevelUpWidget").GetComponent<LevelUpWidget>();
        levelUp.GetComponentInChildren<Animation>().AddClip(new AnimationClip(), levelUp.levelUpAnimName);
        levelUp.GetComponentInChildren<Animation>().AddClip(new AnimationClip(), levelUp.closeAnimName);
        root.transform.Find("HintSystemData").GetComponent<HintSystemData>().AllHints.Add(new Hint { DisplayAfterEvent = HintType.AttemptEditDamagedMachine, DisplayText = HintType.AttemptEditDamagedMachine.ToString() });
        Buttons(root.transform.Find("GenericInfoDialogue"), ButtonType.Confirm);
        Buttons(root.transform.Find("PauseMenuWidget"), ButtonType.QuitGame);
        Buttons(root.transform.Find("PauseMenuWidget/confirmQuitDialog"), ButtonType.Confirm, ButtonType.Cancel);
        Buttons(root.transform.Find("RobotShopView"), ButtonType.BeginBuyRobot, ButtonType.ConfirmBuyRobot, ButtonType.Cancel, ButtonType.Close);
        Buttons(root.transform.Find("GarageView"), ButtonType.Confirm, ButtonType.Purchase);
        Buttons(root.transform.Find("BuyPremiumView"), ButtonType.Confirm);
    }

    // A child button for each button type, sending it to the view on a click.
    static void Buttons(Transform view, params ButtonType[] buttons)
    {
        foreach (ButtonType button in buttons)
        {
            GameObject child = new GameObject(button.ToString());
            child.transform.parent = view;
            child.AddComponent<UIGenericButtonBroadcaster>().buttonType = button;
        }
    }

    static readonly Type[] Widgets = { typeof(UILabel), typeof(UISlider), typeof(UISprite), typeof(UIToggle), typeof(UIButton), typeof(UIInput) };

    // A child, named as the field, for each widget and panel field of the view.
    static void Parts(Component view)
    {
        foreach (FieldInfo field in view.GetType().GetFields())
        {
            if (field.FieldType != typeof(GameObject) && Array.IndexOf(Widgets, field.FieldType) < 0) continue;
            GameObject part = new GameObject(field.Name);
            part.transform.parent = view.transform;
            field.SetValue(view, field.FieldType == typeof(GameObject) ? part : (object)part.AddComponent(field.FieldType));
        }
    }
}
