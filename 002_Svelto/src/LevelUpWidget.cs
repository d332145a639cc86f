/*
 * Shows a level-up popup whenever the injected player-level source reports a level change after
 * loading. After injection it subscribes onLevelUp, blanks any animation name whose clip is
 * missing and hides the animated object. showForLevel then writes the level, plays the opening
 * clip with its sounds and starts removeWhenAnimationEnd. A change that arrives while the popup is
 * open only rewrites the label and restarts that coroutine. Disabling the widget unsubscribes and
 * stops coroutines.
 */
using UnityEngine;
using System;
using Svelto.ES.Legacy;
using Fabric;
using Svelto.IoC;

public sealed partial class LevelUpWidget : MonoBehaviour, ControllerBase
{
    public string levelUpAnimName = "LevelUpShowDefaultAnim";
    public string closeAnimName = "LevelUpHideDefaultAnim";
    public UILabel levelLabel;
    public float RemainOpenTime = 1;
    
    private bool m_isActive = false;

    private Animation m_animation;
    [Inject]
    public IPlayerLevel playerLevel { private get; set; }
    

    public void OnDependenciesInjected()
    {
        m_animation = GetComponentInChildren<Animation>();
        // An empty name marks a missing clip, and showForLevel checks for it.
        if (m_animation.GetClip(levelUpAnimName) == null)
        {
            levelUpAnimName = string.Empty;
        }

        if (m_animation.GetClip(closeAnimName) == null)
        {
            closeAnimName = string.Empty;
        }

        playerLevel.OnPlayerLevelChangedAfterLoading(onLevelUp);
        m_animation.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        playerLevel.UnregisterOnPlayerLevelChangedAfterLoading(onLevelUp);
        StopAllCoroutines();
    }

    private void onLevelUp(uint level)
    {
        showForLevel((int)level);
    }

    private void showForLevel(int level)
    {
        levelLabel.text = level.ToString();

        if (m_isActive == false)
        {
            // With no opening clip the label is still updated, but the popup is not shown and
            // m_isActive stays false.
            if (string.IsNullOrEmpty(levelUpAnimName))
                return;

            m_isActive = true;
            m_animation.gameObject.SetActive(true);
            // Rewind makes a repeated showing start from the first frame.
            m_animation.Rewind();
            m_animation.Play(levelUpAnimName);
            EventManager.Instance.PostEvent("RR_LevelUp", EventAction.RemovePreset, "Action", null);
            EventManager.Instance.PostEvent("HUD_Window_Level_Up_Show", EventAction.PlaySound);
        }
        else
        {
            // Stops the earlier coroutine so that only one removeWhenAnimationEnd is ever running.
            StopAllCoroutines();
        }

        StartCoroutine(removeWhenAnimationEnd());
    }

}
