/*
 * Runs the modal battle countdown screen: ShowScreen checks the connection and launch permission,
 * subscribes to timer, ranked-state and robot-tier updates, shows the view, and joins the room
 * session once saving has finished. HideScreen undoes those subscriptions, hides the view and
 * leaves the room. The error methods first ask GuiNavigator to hide the current screen and then
 * open an error dialog through ErrorDisplay. The view is held in _view, so SetScreen must be
 * called before any method that touches the view.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class BattleCountdownController : ScreenBase, Framework.ES.IComponent
    {
        private BattleCountdownScreen _view;

        [Inject]
        public IServiceRequestFactory ServiceRequestFactory { private get; set; }

        [Inject]
        public ElapsedSecondsTimer ProfileData { private get; set; }

        [Inject]
        public IRobotTier RobotTierProvider { private get; set; }

        [Inject]
        public RoomSessionController RankedState { private get; set; }

        [Inject]
        public GuiScreenManager GuiNavigator { private get; set; }

        [Inject]
        public LaunchValidator TimerService { private get; set; }

        [Inject]
        public SaveCoordinator Localisation { private get; set; }

        [Inject]
        public InfoDialogController ErrorDisplay { private get; set; }

        [Inject]
        public GameStateService RankedFlags { private get; set; }

        public GuiScreens GetScreen()
        {
            return GuiScreens.BattleCountdown;
        }

        public TopBarStyle GetTopBarStyle()
        {
            return TopBarStyle.TimerHidden;
        }

        public ShortCutMode GetShortCutMode()
        {
            return ShortCutMode.OnlyEsc;
        }

        public bool IsModal()
        {
            return true;
        }

        /// <summary>
        /// Both start as empty delegates, so they can be invoked without a null check. The
        /// Synchronized add and remove methods lock on this instance while changing them.
        /// </summary>
        private Action _onShow = delegate { };
        private Action _onHide = delegate { };

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddShowListener(Action listener) { _onShow += listener; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveShowListener(Action listener) { _onShow -= listener; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddHideListener(Action listener) { _onHide += listener; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveHideListener(Action listener) { _onHide -= listener; }

        public void SetScreen(BattleCountdownScreen screen) { _view = screen; }

        public bool IsScreenActive()
        {
            return _view.IsActive();
        }

        public ScreenResult ShowScreen()
        {
            // Subscribed before the connection check, so it is attached even when the method
            // returns NotShown. HideScreen removes it whether or not the view is active.
            RankedFlags.AddRankedAvailableListener(SetRankedDescription);
            if (!ConnectionManager.GetInstance().IsConnected())
            {
                ShowLobbyUnavailableMessage(ServiceCodes.PLAYERIO_DISCONNECTION);
                return ScreenResult.NotShown;
            }

            if (TimerService.CanLaunch())
            {
                ProfileData.AddListener(OnTimer);
                RankedFlags.AddRankedTimerListener(OnRankedTimer);
                RankedFlags.AddRankedVisibleListener(SetRankedVisibility);
                _view.Show();
                // Pushes the current ranked state once all listeners are attached, so the view
                // starts in step instead of waiting for the next change.
                SetRankedDescription(RankedFlags.IsRankedAvailable());
                SetRankedVisibility(RankedFlags.IsRankedVisible());
                // JoinRoomSession is passed as a callback, so the room join happens only after
                // EnsureSavedThen invokes it.
                Localisation.EnsureSavedThen(JoinRoomSession);
                RobotTierProvider.OnRobotTierChanged(OnRobotTierChanged);
                _onShow();
                return ScreenResult.Opened;
            }

            return ScreenResult.NotShown;
        }

        public bool HideScreen()
        {
            RankedFlags.RemoveRankedAvailableListener(SetRankedDescription);
            RobotTierProvider.UnregisterOnRobotTierChanged(OnRobotTierChanged);
            // Only an active view releases the per-show listeners and leaves the room. Otherwise
            // nothing else changes and the method returns false.
            if (_view.IsActive())
            {
                ProfileData.RemoveListener(OnTimer);
                RankedFlags.RemoveRankedTimerListener(OnRankedTimer);
                RankedFlags.RemoveRankedVisibleListener(SetRankedVisibility);
                _view.Hide();
                RankedState.LeaveRoom();
                _onHide();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The panel needs both the visible and the available flag. SetRankedDescription applies
        /// the same rule from the other side. For example, visible true with available false shows
        /// the timer and description but hides the panel.
        /// </summary>
        public void SetRankedVisibility(bool enable)
        {
            _view.SetRankedTimerVisible(enable);
            _view.SetRankedDescriptionVisible(enable);
            _view.SetRankedPanelVisible(enable && RankedFlags.IsRankedAvailable());
        }

        public void SetRankedDescription(bool enabled)
        {
            string text;
            if (enabled)
                text = StringDecoder.GetString(-62488669);
            else
                text = StringDecoder.GetString(-62489017);
            _view.SetRankedDescription(text);
            _view.SetRankedPanelVisible(enabled && RankedFlags.IsRankedVisible());
        }

        public void SetExpectedWait(float value) { _view.SetExpectedWait(value); }

        public void SetServerCount(int count) { _view.SetServerCount(count); }

        public void SetRegisteredTierCounts(int[] counts) { _view.SetRegisteredTierCounts(counts); }

        public void SetOnlineTierCounts(int[] counts) { _view.SetOnlineTierCounts(counts); }

        public void SetGamesToday(int counts) { _view.SetGamesToday(counts); }

        private void OnRobotTierChanged(uint colour) { _view.SetMyTierColour(colour); }

        public void ShowErrorAndClose(ServiceCodes error)
        {
            // Requesting GuiScreens.None with Hide closes the current screen before the dialog
            // appears.
            GuiNavigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
            ShowLobbyUnavailableMessage(error);
        }

        public void ShowErrorWithRetry(ServiceCodes error, string text, Action action)
        {
            GuiNavigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
            ShowLobbyUnavailableMessageAction(error, text, action);
        }

        void ShowLobbyUnavailableMessageAction(ServiceCodes error, string text, Action action)
        {
            ActionResultDisplay(error, text, action);
        }

        void ShowLobbyUnavailableMessage(ServiceCodes error)
        {
            DisplayGenericError(error);
        }

        /// <summary>
        /// Shows a one-button dialog whose callback is empty, so dismissing it triggers nothing
        /// further.
        /// </summary>
        void DisplayGenericError(ServiceCodes error)
        {
            InfoDialogController errorDisplay = ErrorDisplay;
            GenericErrorData genericErrorData = new GenericErrorData(
                StringTable.Instance.GetTitle(error),
                StringTable.Instance.GetBody(error),
                StringDecoder.GetString(-62488694),
                delegate
                {
                });
            errorDisplay.ShowError(genericErrorData);
        }

        void ActionResultDisplay(ServiceCodes error, string text, Action action)
        {
            // The body is the error's body text, then a decoded separator, then the caller's text.
            // The caller's action is the last callback and is paired with the second button label.
            ErrorDisplay.ShowError(
                new GenericErrorData(
                    StringTable.Instance.GetTitle(error),
                    StringTable.Instance.GetBody(error) + StringDecoder.GetString(-62488987) + text,
                    StringDecoder.GetString(-62488694),
                    StringDecoder.GetString(-62489072),
                    delegate
                    {
                    },
                    action
                )
            );
        }

        /// <summary>
        /// Does nothing while the view is inactive, so lobby notices that arrive after the screen
        /// is hidden open no dialog.
        /// </summary>
        public void ShowLobbyUnavailable()
        {
            if (_view.IsActive())
            {
                GuiNavigator.RequestScreen(GuiScreens.None, GuiInputType.Hide);
                ShowLobbyUnavailableMessage(ServiceCodes.LOBBY_TEMPORARILY_UNAVAILABLE);
            }
        }

        private void OnTimer(int seconds)
        {
            _view.SetTimer(seconds);
        }

        private void OnRankedTimer(int seconds)
        {
            _view.SetRankedTimer(seconds);
        }

        private void JoinRoomSession()
        {
            RankedState.JoinRoom();
        }
    }
