/*
 * The battle countdown panel of the scene: it registers itself with the BattleCountdownController
 * on Start and starts hidden. It holds what the panel shows: the countdown, the expected wait,
 * server and tier counts, games played today, the player's tier colour and the ranked panel.
 */
using Svelto.IoC;
using UnityEngine;

public sealed class BattleCountdownScreen : MonoBehaviour
{
    internal int timer;
    internal float expectedWait;
    internal int serverCount;
    internal int gamesToday;
    internal uint myTier;
    internal int[] registeredTierCounts;
    internal int[] onlineTierCounts;
    internal string rankedDescription;
    internal int rankedTimer;
    internal bool rankedDescriptionVisible;
    internal bool rankedTimerVisible;
    internal bool rankedPanelVisible;

    [Inject]
    internal BattleCountdownController Controller { private get; set; }

    void Start()
    {
        Controller.SetScreen(this);
        Hide();
    }

    public void SetTimer(int seconds) { timer = seconds; }
    public void SetExpectedWait(float seconds) { expectedWait = seconds; }
    public void SetServerCount(int count) { serverCount = count; }
    public void SetGamesToday(int count) { gamesToday = count; }
    public void SetMyTierColour(uint tier) { myTier = tier; }
    public void SetRegisteredTierCounts(int[] counts) { registeredTierCounts = counts; }
    public void SetOnlineTierCounts(int[] counts) { onlineTierCounts = counts; }
    public void SetRankedDescription(string text) { rankedDescription = text; }
    public void SetRankedTimer(int seconds) { rankedTimer = seconds; }
    public void SetRankedDescriptionVisible(bool visible) { rankedDescriptionVisible = visible; }
    public void SetRankedTimerVisible(bool visible) { rankedTimerVisible = visible; }
    public void SetRankedPanelVisible(bool visible) { rankedPanelVisible = visible; }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
