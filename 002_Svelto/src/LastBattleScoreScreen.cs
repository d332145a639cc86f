/*
 * Fetches the last battle's stats through IScoreService and shows the score screen when they
 * qualify. RequestScore clears the ready flag and starts the request, and either callback stores
 * the outcome and sets the flag. Callers can poll IsScoreReady before calling ShowScore.
 * ShowScreen and HideScreen only start the widget's animations.
 */
using Svelto.ServiceLayer;
using Svelto.IoC;
using UnityEngine;

internal sealed class LastBattleScoreScreen : ScreenBase, Framework.ES.IComponent
    {
        public RangeUpWidget scoreWidget;

        /// <summary>
        /// Becomes true once either callback has run, so it marks that the request finished, not
        /// that it succeeded.
        /// </summary>
        bool _rangeUpRequested;
        RoomStats _dialInResult;

        [Inject]
		public GuiScreenManager GuiNavigator { private get; set; }

        [Inject]
        public IServiceRequestFactory ServiceRequestFactory { private get; set; }

        public GuiScreens GetScreen()
        {
            return GuiScreens.LastBattleScore;
        }

        public TopBarStyle GetTopBarStyle()
        {
            return TopBarStyle.OffScreen;
        }

        public ShortCutMode GetShortCutMode()
        {
            return ShortCutMode.AnyKeyClear;
        }

        public bool IsModal()
        {
            return true;
        }

        public bool IsScoreReady()
        {
            return _rangeUpRequested;
        }

        public void RequestScore()
        {
            _rangeUpRequested = false;
            IScoreService request = ServiceRequestFactory.Create<IScoreService>();
            request.SetAnswer(new ServiceAnswer<RoomStats>(OnDialInResult, OnDialInError));
            request.Execute();
            Print.Log("LastBattleStatsState requesting LastBattleResult");
        }

        public void ShowScore()
        {
            // For example, tierA 3, countA 10 and countC 4 set the widget and open the screen. A
            // countC of 0, a countC not below countA, or a missing widget opens nothing.
            if (scoreWidget != null && _dialInResult.tierA > 0 && _dialInResult.countA > _dialInResult.countC && _dialInResult.countC > 0)
            {
                scoreWidget.SetValues(_dialInResult.countC, _dialInResult.countA);
                GuiNavigator.RequestScreen(GuiScreens.LastBattleScore, GuiInputType.Show);
            }
        }

        void OnDialInResult(RoomStats dialInResult)
        {
            Print.Log("LastBattleStatsState dialInResult SUCCESS: Last battle score: " + dialInResult.tierB + ", forRangeUp: " + dialInResult.tierA);
            _dialInResult = dialInResult;
            _rangeUpRequested = true;
        }

        void OnDialInError(ServiceBehaviour behaviour)
        {
            Print.Log("LastBattleStatsState dialInResult ERROR");
            // Set on the error path too, so a poller of IsScoreReady sees true after a failure as
            // well.
            _rangeUpRequested = true;
            _dialInResult.Clear();
            ErrorWindow.ShowStandardErrorWindow(behaviour);
        }

        public ScreenResult ShowScreen()
        {
            scoreWidget.PlayShowAnimations();
            return ScreenResult.Opened;
        }

        public bool HideScreen()
        {
            scoreWidget.PlayHideAnimations();
            // Always returns false after starting the hide animation.
            return false;
        }

        public bool IsScreenActive()
        {
            return (scoreWidget != null && scoreWidget.IsActive());
        }
    }
