/*
 * Fills and animates an end-of-match rewards panel that puts standard-account earnings next to
 * premium-account earnings. Once dependencies arrive, the injected screen registry gets a
 * reference to this widget. Callers then use SetValues to write every label and PlayShowAnimations
 * to activate the panel and play its opening clip. PlayHideAimations plays the closing clip and
 * starts a coroutine. That coroutine waits for the clip's length, deactivates the object, clears
 * the active flag and asks the navigator to hide screens. OnDisable stops any coroutine still
 * pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fabric;
using Svelto.IoC;


public sealed class LevelRewardsWidget : MonoBehaviour, ControllerBase
{
    /// <summary>
    /// Clip names looked up on the child Animation. The closing name is also used to read the clip
    /// length that times deactivation, so it has to name a clip that exists there.
    /// </summary>
    public string openingAnimationName = "LevelUpShowDefaultAnim";
    public string closingAnimationName = "LevelUpHideDefaultAnim";

    public UILabel StandartAccountLabel;
    public UILabel PremiumAccountLabel;
    public GameObject TotalX2BonusPanel;
    public UILabel RPX2BonusValue;
    public UILabel RPX2BonusPremium;
    public UILabel TTX2BonusValue;
    public UILabel TTX2BonusPremium;
    public UILabel VictoryLabel;
    public UILabel DefeatLabel;
    public UILabel DestroyedLabel;
    public GameObject RankedPanel;
    public UILabel DamageValue;
    public UILabel DefendingValue;
    public UILabel ProtectionValue;
    public UILabel KillValue;
    public UILabel AssistValue;
    public UILabel ScoutValue;
    public UILabel BaseCaptureValue;
    public UILabel CurrentTierLabel1;
    public UILabel CurrentTierLabel2;
    public UILabel RPCollectedValue;
    public UILabel RPCollectedPremium;
    public UILabel KillChainTitle;
    public UILabel KillChainValue;
    public UILabel KillChainPremium;
    public UILabel NoobBonusTitleLabel;
    public UILabel NoobBonusValue;
    public UILabel NoobBonusPremium;
    public UISprite NoobBonusRPSprite;
    public UILabel BaseCapturePremium;
    public UISprite BaseCaptureRPSprite;
    public UILabel WinBonusTitle;
    public UILabel WinBonusValue;
    public UILabel WinBonusPremium;
    public UISprite WinBonusRPSprite;
    public UILabel TotalValue;
    public UILabel TotalPremium;
    public UILabel TechPointsValue;
    public UILabel TechPointsPremium;
    public GameObject ScoutingBonusPanel;
    public UILabel ScoutingBonusValue;
    public UILabel ScoutingBonusPremium;
    public GameObject DefendTheBaseBonusPanel;
    public UILabel DefendTheBaseBonusValue;
    public UILabel DefendTheBaseBonusPremium;
    public GameObject AssistBonusPanel;
    public UILabel AssistBonusValue;
    public UILabel AssistBonusPremium;
    public GameObject ProtectTeamMateBonusPanel;
    public UILabel ProtectTeamMateBonusValue;
    public UILabel ProtectTeamMatePremium;

    /// <summary>
    /// Tint applied to the labels of whichever account column does not match the player's current
    /// account state.
    /// </summary>
    public Color InactiveColor;

    private Animation m_animation;
    /// <summary>
    /// Set true when the panel is shown and cleared only after the hide coroutine's wait, so it
    /// stays true while the closing clip plays.
    /// </summary>
    private bool m_isActive = false;

    [Inject]
    internal LevelRewardsScreen Registry { private get; set; }

    [Inject]
    internal PremiumPresenter Account { private get; set; }

    [Inject]
    internal GuiScreenManager Navigator { private get; set; }

    public bool AudioPlayNoobBonus;

    /// <summary>
    /// Runs after injection and hands this widget to the rewards screen. Registry must already be
    /// injected when this is called.
    /// </summary>
    public void OnDependenciesInjected()
    {
        Registry.RewardsWidget = this;
    }

    /// <summary>
    /// Caches the Animation and then hides the panel immediately, so the widget starts hidden until
    /// PlayShowAnimations turns it on.
    /// </summary>
    void Start()
    {
        m_animation = GetComponentInChildren<Animation>();
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public bool IsActive()
    {
        return m_isActive;
    }

    /// <summary>
    /// Relies on m_animation cached in Start, so Start must have run before the first call.
    /// </summary>
    public void PlayShowAnimations()
    {
        // Activation comes before Play, because an Animation cannot play while its object is
        // inactive.
        gameObject.SetActive(true);
        EventManager.Instance.PostEvent("LevelRewards_Show", EventAction.PlaySound);
        m_animation.Play(openingAnimationName);
        m_isActive = true;
    }

    public void PlayHideAimations()
    {
        EventManager.Instance.PostEvent("LevelRewards_Hide", EventAction.PlaySound);
        m_animation.Play(closingAnimationName);
        // Deactivation waits exactly the closing clip's length, read from its AnimationState.
        StartCoroutine(deactivate(m_animation[closingAnimationName].length));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a time scale of zero holds the panel open until time
    /// resumes.
    /// </summary>
    private IEnumerator deactivate(float duration)
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
        m_isActive = false;
        Navigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
    }

    /// <summary>
    /// Writes every label from one match result. rpFraction is the multiplier between the standard
    /// and premium columns. Any exception, for example from an unassigned label reference, is
    /// logged by its message only and leaves the labels already written in place.
    /// </summary>
    public void SetValues(ResultType result, uint totalRPAward, uint destroyedCubesCPU, uint defendCPU, uint protectionCPU, uint killCount, uint assistCount, uint scoutCount, uint baseCaptureCount, uint tp, bool firstWin, bool wasRanked, uint currentTier)
    {
        try
        {
            float rpFraction = Account.GetDiscountMultiplier();

            // Each outcome label shows only when the result equals it, so exactly one of the three
            // is visible for these three results.
            VictoryLabel.gameObject.SetActive(result == ResultType.Win);
            DefeatLabel.gameObject.SetActive(result == ResultType.Loss);
            DestroyedLabel.gameObject.SetActive(result == ResultType.Destroyed);

            DamageValue.text = destroyedCubesCPU.ToString();
            DefendingValue.text = defendCPU.ToString();
            ProtectionValue.text = protectionCPU.ToString();
            KillValue.text = killCount.ToString();
            AssistValue.text = assistCount.ToString();
            ScoutValue.text = scoutCount.ToString();
            BaseCaptureValue.text = baseCaptureCount.ToString();
            CurrentTierLabel1.text = currentTier.ToString();
            CurrentTierLabel2.text = currentTier.ToString();
            TotalX2BonusPanel.SetActive(firstWin);
            RankedPanel.SetActive(wasRanked);

            // While the account is counting down, the passed awards count as the premium figures.
            // Premium labels show them rounded up, and the standard column shows them divided by
            // rpFraction, rounded down and tinted inactive.
            if (Account.IsCountingDown())
            {
                StandartAccountLabel.color = InactiveColor;
                TotalValue.color = InactiveColor;
                TechPointsValue.color = InactiveColor;
                RPX2BonusValue.color = InactiveColor;
                TTX2BonusValue.color = InactiveColor;

                // On a first win the passed totals already include the doubling. The Total rows
                // halve them and the X2 rows show them as passed. Example: award 301 and
                // rpFraction 1.5 give TotalPremium ceil(150.5) = 151, TotalValue floor(100.33) =
                // 100, RPX2BonusPremium 301 and RPX2BonusValue floor(200.67) = 200.
                if (firstWin)
                {
                    TotalPremium.text = Mathf.CeilToInt(totalRPAward * 0.5f).ToString();
                    TotalValue.text = Mathf.FloorToInt(totalRPAward * 0.5f / rpFraction).ToString();

                    TechPointsPremium.text = Mathf.CeilToInt(tp * 0.5f).ToString();
                    TechPointsValue.text = Mathf.FloorToInt(tp * 0.5f / rpFraction).ToString();

                    RPX2BonusPremium.text = Mathf.CeilToInt(totalRPAward).ToString();
                    RPX2BonusValue.text = Mathf.FloorToInt(totalRPAward / rpFraction).ToString();

                    TTX2BonusPremium.text = Mathf.CeilToInt(tp).ToString();
                    TTX2BonusValue.text = Mathf.FloorToInt(tp / rpFraction).ToString();
                }
                else
                {
                    // Without a first win the Total rows use the award as passed and the X2 rows
                    // double it before the same divide-and-floor for the standard column.
                    TotalPremium.text = Mathf.CeilToInt(totalRPAward).ToString();
                    TotalValue.text = Mathf.FloorToInt(totalRPAward / rpFraction).ToString();

                    TechPointsPremium.text = Mathf.CeilToInt(tp).ToString();
                    TechPointsValue.text = Mathf.FloorToInt(tp / rpFraction).ToString();

                    RPX2BonusPremium.text = Mathf.CeilToInt(totalRPAward * 2).ToString();
                    RPX2BonusValue.text = Mathf.FloorToInt(totalRPAward * 2 / rpFraction).ToString();

                    TTX2BonusPremium.text = Mathf.CeilToInt(tp * 2).ToString();
                    TTX2BonusValue.text = Mathf.FloorToInt(tp * 2 / rpFraction).ToString();

                }

            }
            else
            {
                // Otherwise the passed awards count as the standard figures, and the premium
                // column, tinted inactive, shows them multiplied by rpFraction and rounded up.
                PremiumAccountLabel.color = InactiveColor;
                TotalPremium.color = InactiveColor;
                TechPointsPremium.color = InactiveColor;
                RPX2BonusPremium.color = InactiveColor;
                TTX2BonusPremium.color = InactiveColor;

                // Example: award 301 and rpFraction 1.5 give TotalValue ceil(150.5) = 151,
                // TotalPremium ceil(225.75) = 226, RPX2BonusValue 301 and RPX2BonusPremium
                // ceil(451.5) = 452.
                if (firstWin)
                {
                    TotalValue.text = Mathf.CeilToInt(totalRPAward * 0.5f).ToString();
                    TotalPremium.text = Mathf.CeilToInt(totalRPAward * 0.5f * rpFraction).ToString();

                    TechPointsValue.text = Mathf.CeilToInt(tp * 0.5f).ToString();
                    TechPointsPremium.text = Mathf.CeilToInt(tp * 0.5f * rpFraction).ToString();

                    RPX2BonusValue.text = Mathf.CeilToInt(totalRPAward).ToString();
                    RPX2BonusPremium.text = Mathf.CeilToInt(totalRPAward * rpFraction).ToString();

                    TTX2BonusValue.text = Mathf.CeilToInt(tp).ToString();
                    TTX2BonusPremium.text = Mathf.CeilToInt(tp * rpFraction).ToString();

                }
                else
                {
                    // The standard totals are already whole here, so they print unrounded.
                    // Example: award 101 and rpFraction 1.5 give TotalPremium ceil(151.5) = 152,
                    // RPX2BonusValue 202 and RPX2BonusPremium 303.
                    TotalValue.text = totalRPAward.ToString();
                    TotalPremium.text = (Mathf.CeilToInt(totalRPAward * rpFraction)).ToString();

                    TechPointsValue.text = tp.ToString();
                    TechPointsPremium.text = (Mathf.CeilToInt(tp * rpFraction)).ToString();

                    RPX2BonusValue.text = (Mathf.CeilToInt(totalRPAward * 2)).ToString();
                    RPX2BonusPremium.text = (Mathf.CeilToInt(totalRPAward * 2 * rpFraction)).ToString();

                    TTX2BonusValue.text = (Mathf.CeilToInt(tp * 2)).ToString();
                    TTX2BonusPremium.text = (Mathf.CeilToInt(tp * 2 * rpFraction)).ToString();

                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void OnStartAnim()
    {
        EventManager.Instance.PostEvent("RR_LO_PanelSlidesDown", EventAction.PlaySound);
    }

    void PlayRRFXSounds()
    {

    }

    void OnEndRRFX()
    {
        EventManager.Instance.PostEvent("RR_LO_Shine", EventAction.PlaySound);
    }
}
