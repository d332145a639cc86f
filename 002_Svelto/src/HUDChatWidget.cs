/*
 * Drives the HUD chat panel: hotkeys pick a channel toggle and open the chat screen, and the panel
 * fades between a dimmed and a focused look. ChatType values double as indexes into toggles, so
 * the list holds Global, Platoon and three friend toggles in that order. Focus and hide requests
 * are only recorded as flags and applied in Update. OnDependenciesInjected wires the screen and
 * chat-system listeners.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Svelto.IoC;

public sealed class HUDChatWidget : ChatWidget {
	public enum ChatType {
		Global = 0,
		Platoon = 1,
		Friend1 = 2,
		Friend2 = 3,
		Friend3 = 4,
	}
	
	public UISprite editTextBackground;
	public UISprite cursorSprite;
	public List<UIToggle> toggles;
	public Color disabledColor = Color.black;
	public Color chatAvailableColor = Color.gray;
	
	/// <summary>
	/// Text put into the edit field on the next focus; ToggleAlpha uses it once and then clears it.
	/// </summary>
	private string alternateText = string.Empty;
	/// <summary>
	/// startAlpha is the target alpha; edgeAlpha is the current alpha, which UpdateAlpha moves
	/// toward the target.
	/// </summary>
	private float startAlpha;
	private float edgeAlpha;
	/// <summary>
	/// Set when channel flags change; HandleUpdatingEnabledToggles applies them during Update and
	/// clears it.
	/// </summary>
	private bool enabledTogglesChanged;
	private bool enabledPlatoon;
	private bool enabledFriend1;
	private bool enabledFriend2;
	private bool enabledFriend3;
	
	private bool switchToTogglePending;
	private ChatType pendingToggle;
	
	public Action<ChatType> OnTogglePressed = ( ChatType ) => { };

	[Inject] internal ToggleOptions ChatState { private get; set; }
	[Inject] internal PlatoonSession SquadService { private get; set; }
	[Inject] internal GuiScreenManager ScreenController { private get; set; }
	[Inject] internal IHUDChatWidget ChatRegistry { private get; set; }
	
	private EntryList currentStyle = new EntryList();

	internal bool IsChatSelected() {
		return _chatSelected;
	}

	internal void SetChatSelected( bool selected ) {
		OnSelected( selected );
		_chatSelected = selected;
	}
	
	public void SetActive( bool active ) {
		panel.enabled = active;
	}

	internal void QueueForceFocus() {
		_forceFocusQueued = true;
	}

	internal void SetMultilineMode( bool mode ) {
		_multilineMode = mode;
	}
	
	internal void QueueToggle( ChatType type) {
		switchToTogglePending = true;
		pendingToggle = type;
	}
	
	internal void UpdateToggleLabels()
	{
		if (toggles.Count < 5)
			return;
		
		// i = 0..2 maps to toggles 2..4, the three friend channels, each labelled with channel
		// name i.
		for (int i = 0; i < 3; i++) {
			var flasher = toggles[i + (int)ChatType.Friend1].GetComponent<ChatFlasher>();
			flasher.SetLabel(chatSystem.GetChatChannelNameFromLabel(i));
		}
	}
	
	public void WidgetToggleChanged() {
		var toggle = UIToggle.GetActiveToggle( 14 );
		var index = toggles.IndexOf( toggle );
		// An active toggle outside this list gives -1 and is ignored.
		if( index < 0 ) return;

		var type = ( ChatType )index;
		
		OnTogglePressed( type );
	}
	
	public void SetEnabledToggles( bool platoon, bool friend1, bool friend2, bool friend3 ) {
		// The dirty flag is raised only on a real change, so repeated calls with the same values
		// cause no redraw.
		if( enabledPlatoon != platoon || 
			enabledFriend1 != friend1 ||
			enabledFriend2 != friend2 ||
			enabledFriend3 != friend3 ) {
			enabledTogglesChanged = true;
			enabledPlatoon = platoon;
			enabledFriend1 = friend1;
			enabledFriend2 = friend2;
			enabledFriend3 = friend3;
		}
	}

	public override void OnDependenciesInjected() {
		base.OnDependenciesInjected();

		if (chatSystem != null) {
			chatSystem.nonChatWidgetResetChatWidgetHandler(this);
		}

		ChatRegistry.RegisterChatWidget(this);
		
		// Battle countdown opens the panel focused and in multiline mode, no open screen opens it
		// single-line, and any other screen except Chat hides it; with Chat open nothing changes.
		ScreenController.AddMenuClosedListener( () => {
			if( ScreenController.GetOpenScreen() == GuiScreens.BattleCountdown )
			{
				SetActive( true );
				SetMultilineMode( true );
				SetChatSelected( true );
			}
			else if( ScreenController.GetOpenScreen() == GuiScreens.None ) {
				SetActive( true );
				SetMultilineMode( false );
			}
			else if( ScreenController.GetOpenScreen() != GuiScreens.Chat ) {
				SetActive( false );
			}
		} );
		
		//for ChatFlasher
		chatSystem.OnNewMessage += ( type ) => {
			if( type == ChatType.Global ) return;
			
			var flasher = toggles[ ( int )type ].GetComponent<ChatFlasher>();
			if( flasher != null ) {
				flasher.ShouldFlash( false );
			}
		};
		// A message on a tab while chat is closed refreshes the friend labels and makes that
		// toggle flash.
		chatSystem.OnChatFlashBecauseTabWasSelectedForNewMessageButChatIsClosed += ( type ) => {
			if( type == ChatType.Global ) return;

			var flasher = toggles[ ( int )type ].GetComponent<ChatFlasher>();
			
			UpdateToggleLabels();
			
			if( flasher != null ) {
				flasher.ShouldFlash( true );
			}
		};
		
		_maxMessageAge = 12.0f;
		
		// Forces the first Update to apply the enabled state of all channel toggles.
		enabledTogglesChanged = true;
	}
	
	private void Start() {
		editText.value = "CHAT_TEXT_PARAMETER";
		// 0.4 matches the unfocused alpha set by ToggleAlpha, so the panel starts dimmed.
		editText.label.alpha = 0.4f;
		
		tabText.alpha = 0.4f;
		editTextBackground.alpha = 0.4f;
		cursorSprite.alpha = 0.4f;
	}

	private void OnEnable() {
		ServerStyle(currentStyle);
		// Snapping edgeAlpha to the target and forcing UpdateAlpha shows the right alpha at once,
		// with no fade.
		edgeAlpha = startAlpha;
		UpdateAlpha(true);
	}

	protected override bool IsEditVisible() {
		return _chatSelected;
	}

	internal override int ServerStyle(EntryList style) {
		var result = base.ServerStyle(style);
		currentStyle = style;
		// A result of zero or less hides the server text background.
		serverTextBackground.alpha = result <= 0 ? 0.0f : 1.0f;
		return result;
	}
    
	protected override void Update() {
		// Hotkeys and fading run only while the panel is shown; a queued hide or focus below still
		// applies when it is not.
		if( panel.enabled ) {
			if (Input.GetButtonUp("Chat"))
	        {
	   	        toggles[(int)ChatType.Global].value = true;
				OnTogglePressed(ChatType.Global);

				if (!_chatSelected)
				{
		            ScreenController.RequestScreen(GuiScreens.Chat, GuiInputType.Show);
				}
			}
			else if( Input.GetButtonUp( "TeamChat" ) ) {
			}
			else if( Input.GetButtonUp( "FriendChat1" ) ) {
				// FriendChat1 selects Platoon, and FriendChat2 to 4 select Friend1 to 3. A channel
				// works only if HandleUpdatingEnabledToggles left its collider on; Platoon also
				// needs more than one squad member.
				if( toggles[ ( int )ChatType.Platoon ].collider.enabled && SquadService.GetMemberCount() > 1 ) {
					toggles[ ( int )ChatType.Platoon ].value = true;
					OnTogglePressed( ChatType.Platoon );
					
					if (!_chatSelected)
					{
			            ScreenController.RequestScreen(GuiScreens.Chat, GuiInputType.Show);
					}
				}
			}
			else if( Input.GetButtonUp( "FriendChat2" ) ) {
				// FriendChat2, 3 and 4 need at least 1, 2 and 3 valid entries in the chat system.
				if( toggles[ ( int )ChatType.Friend1 ].collider.enabled && chatSystem.GetNumberOfValidEntries() >= 1 ) {
					toggles[ ( int )ChatType.Friend1 ].value = true;
					OnTogglePressed( ChatType.Friend1 );
					
					if (!_chatSelected)
					{
			            ScreenController.RequestScreen(GuiScreens.Chat, GuiInputType.Show);
					}
				}
			}
			else if( Input.GetButtonUp( "FriendChat3" ) ) {
				if( toggles[ ( int )ChatType.Friend2 ].collider.enabled && chatSystem.GetNumberOfValidEntries() >= 2 ) {
					toggles[ ( int )ChatType.Friend2 ].value = true;
					OnTogglePressed( ChatType.Friend2 );
					
					if (!_chatSelected)
					{
			            ScreenController.RequestScreen(GuiScreens.Chat, GuiInputType.Show);
					}
				}
			}
			else if( Input.GetButtonUp( "FriendChat4" ) ) {
				if( toggles[ ( int )ChatType.Friend3 ].collider.enabled && chatSystem.GetNumberOfValidEntries() >= 3 ) {
					toggles[ ( int )ChatType.Friend3 ].value = true;
					OnTogglePressed( ChatType.Friend3 );
					
					if (!_chatSelected)
					{
			            ScreenController.RequestScreen(GuiScreens.Chat, GuiInputType.Show);
					}
				}
			}
			
			HandleChatInput();
			FadeTabText();
			UpdateAlpha(false);
			HandleUpdatingEnabledToggles();
		}

		// Hide is checked first and also drops a pending focus, so if both are queued in one frame
		// the panel ends up unfocused.
		if( _hideQueued ) {
			UIInput.selection = null;
			ToggleAlpha( false );
			_forceFocusQueued = false;
			_hideQueued = false;
		}
		else if( _forceFocusQueued ) {
			_forceFocusQueued = false;
			UIInput.selection = editText;
			ToggleAlpha( true );
		}
		
		base.Update();
	}

	protected override bool ShouldShowTabPrefix() {
		return base.ShouldShowTabPrefix() && _chatSelected;
	}
	
	private void HandleChatInput() {
		if( !panel.enabled ) return;
		
		// A toggle queued by QueueToggle is switched on here, inside Update, and the friend labels
		// are refreshed.
		if( switchToTogglePending ) {
			toggles[ ( int )pendingToggle ].value = true;
			switchToTogglePending = false;
			
			UpdateToggleLabels();
		}
		
		// Ignored while a hide is queued. In single-line mode the key opens the chat screen; in
		// multiline mode it only refocuses the edit field.
		if( Input.GetButtonDown( "Chat" ) ||  Input.GetButtonDown( "ChatMultiline" ) ) {
			if( !_hideQueued ) {
				if( !_multilineMode ) {
    	            ScreenController.RequestScreen( GuiScreens.Chat, GuiInputType.Show );
				}
				else {
					_forceFocusQueued = true;
				}
			}
		}
	}

	internal void SetPendingEditText(string text) {
		alternateText = " {" + text + "}";
	}

	private void FadeTabText() {
		ServerStyle(currentStyle);
	}
	
	private void UpdateAlpha(bool force) {
		// Moves edgeAlpha toward startAlpha at 2 per second, clamped at the target. Example: from
		// 0.4 to 1 with 0.1 s frames gives 0.6, 0.8, 1.0. When forced with no difference, the else
		// branch subtracts and then clamps back, so the sprites are set to startAlpha.
		var diff = startAlpha - edgeAlpha;
		if( diff != 0f || force ) {
			var current = edgeAlpha;
			if( diff > 0f ) {
				current += 2f * Time.deltaTime;
				if( current > startAlpha ) {
					current = startAlpha;
				}
			}
			else {
				current -= 2f * Time.deltaTime;
				if( current < startAlpha ) {
					current = startAlpha;
				}
			}
			tabText.alpha = current;
			editTextBackground.alpha = current;
			cursorSprite.alpha = current;
			edgeAlpha = current;
		}
	}

	private void HandleUpdatingEnabledToggles() {
		// With fewer than five toggles the flag stays set and nothing is changed.
		if( enabledTogglesChanged && toggles.Count >= 5 ) {
			enabledTogglesChanged = false;

			var normChat = toggles[ (int)ChatType.Platoon ].GetComponent<ChatFlasher>();
			normChat.SetNormalColor(enabledPlatoon ? chatAvailableColor : disabledColor);
			// A disabled collider blocks clicks, and also the hotkeys in Update, which test
			// collider.enabled.
			toggles[(int)ChatType.Platoon].collider.enabled = enabledPlatoon;

			var backChat1 = toggles[ (int)ChatType.Friend1 ].GetComponent<ChatFlasher>();
			backChat1.SetNormalColor(enabledFriend1 ? chatAvailableColor : disabledColor);
			toggles[(int)ChatType.Friend1].collider.enabled = enabledFriend1;
			
			var backChat2 = toggles[ (int)ChatType.Friend2 ].GetComponent<ChatFlasher>();
			backChat2.SetNormalColor(enabledFriend2 ? chatAvailableColor : disabledColor);
			toggles[(int)ChatType.Friend2].collider.enabled = enabledFriend2;

			var backChat3 = toggles[ (int)ChatType.Friend3 ].GetComponent<ChatFlasher>();
			backChat3.SetNormalColor(enabledFriend3 ? chatAvailableColor : disabledColor);
			toggles[(int)ChatType.Friend3].collider.enabled = enabledFriend3;
			
			UpdateToggleLabels();
		}
	}

	public void OnSelected( bool selected ) {
		if( selected ) {
			_forceFocusQueued = true;
		}
		else {
			_hideQueued = true;
		}
	}

	protected override void ProcessEditText() {
		base.ProcessEditText();
		
		// In single-line mode, sending a message closes the chat screen; multiline mode keeps it
		// open.
		if( !_multilineMode ) {
			ScreenController.RequestScreen( GuiScreens.Chat, GuiInputType.Hide );
		}
	}

	private void ToggleAlpha(bool enable) {
		// Focus gives full alpha and the pending text; losing focus gives 0.4 and the fixed
		// CHAT_TEXT_PARAMETER text.
		startAlpha = enable ? 1f : 0.4f;
		if (enable){
			editText.value = alternateText;
		} else {
			editText.value = "CHAT_TEXT_PARAMETER";
		}
		editText.label.alpha = startAlpha;
		alternateText = string.Empty;
		// ChatState is disabled while chat is focused and enabled again when chat loses focus.
		ChatState.enabled = !enable;
	}
}
