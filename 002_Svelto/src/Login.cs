/*
 * Runs the login screen. Awake sets the frame rate, screen resolution and string table, and Start
 * refills the inputs from saved, encrypted credentials. A login click validates the inputs, starts
 * a 60-second watchdog and checks the game version; if up to date, it authenticates, then
 * HandleConnect saves the preferences and joins a room. There it sends a "playerInfo" message
 * whose reply, in OnPlayerInfo, starts level loading or reports a bad promo code. Asynchronous
 * callbacks report failures by writing m_loginError, which Update turns into one error dialog and
 * then clears.
 */
using System.Collections;
using PlayerIOClient;
using UnityEngine;
using Svelto.Communication.SignalChain;

public class Login : MonoBehaviour, IChainListener
{
	/// <summary>
	/// Listen compares incoming signals against this string to open password recovery.
	/// </summary>
	public static readonly string OpenForgotPasswordLink = "OPEN_FORGOT_PASSWORD_LINK";

	public UIInput username;
	public UIInput password;
	public UIInput promo;
	public UIToggle rememberMe;
	public GenericErrorDialogue errorDialog;
	public GenericLoadingScreen loadingScreen;
	public GameObject steamLogo;
	public GameObject gameAnalytics;

	Svelto.Tasks.TaskRoutine m_loginTimeout;
	/// <summary>
	/// These hold the credentials later passed to Authenticate and RecoverPassword; the submit
	/// handlers and the login click overwrite them.
	/// </summary>
	string m_usernameTemp;
	string m_passwordTemp;
	bool m_isRememberMe;
	/// <summary>
	/// A non-empty m_loginError is the signal Update polls to show the error dialog, so any
	/// callback can report failure by assigning it.
	/// </summary>
	string m_loginErrorTitle = string.Empty;
	string m_loginError = string.Empty;

	MessageRouter m_bulletinBoard;

	void Awake()
	{
		Application.targetFrameRate = 60;
		ForceResolutionIfNotSet();
		StringTableSetup.InitializeStringTable();
		MainThreadCaller.Init();
		
		Print.Log("System Memory = " + SystemInfo.systemMemorySize);
		Print.Log("Processor = " + SystemInfo.processorType);
		Print.Log("OS = " + SystemInfo.operatingSystem);
	}
	
	void Start()
	{		
		if (PlatformManager.Instance.RunningOnSteam())
			steamLogo.SetActive(true);
		else
			steamLogo.SetActive(false);

		username.value = string.Empty;
		password.value = string.Empty;
		
		// Saved values are stored encrypted, so they are decrypted before being put back into the
		// inputs.
		m_usernameTemp = StringUtil.Decrypt(PlayerPrefs.GetString("previousUser"));
		m_passwordTemp = StringUtil.Decrypt(PlayerPrefs.GetString("previousPassword"));
		// Remember-me is stored as an int, with 1 meaning on.
		m_isRememberMe = PlayerPrefs.GetInt("rememberMe") == 1;
		
		username.isSelected = true;
		username.value = m_usernameTemp;
		password.value = m_passwordTemp;
		rememberMe.value = m_isRememberMe;

		InjectionDetectorSetup.StartInjectionDetection();
	}
	
	static void ForceResolutionIfNotSet()
	{
		// The current screen size counts as valid only if it matches one of the resolutions the
		// display reports; otherwise the window falls back to 800x600, windowed.
		bool isValidResolution = false;
		Resolution[] possibleResolutions = Screen.resolutions;
		foreach (Resolution res in possibleResolutions)
		{
			if (Screen.width == res.width && Screen.height == res.height)
			{
				isValidResolution = true;
				break;
			}
		}

		if (isValidResolution == false)
		{
			Screen.SetResolution(800, 600, false);
		}
	}
	
	/// <summary>
	/// Passed to ConnectionErrorHandler during login, so connection errors reach the dialog through
	/// m_loginError.
	/// </summary>
	void OnMetricsSubmit(string error)
	{
		m_loginError = error;
	}
	
	public void OnSubmitPassword()
	{
		// UIInput.current is the input that raised the submit event.
		Handle_password(UIInput.current.value);
	}
	
	void Handle_password(string password)
	{
		m_passwordTemp = password;
	}
	
	public void OnSubmitUsername()
	{
		Handle_username(UIInput.current.value);
	}
	
	void Handle_username(string username)
	{
		m_usernameTemp = username;
	}
	
	public void OnValueChangeRememberMe()
	{
		m_isRememberMe = rememberMe.value;
	}

	public void OnClickRegisterButton()
	{
		Application.OpenURL("https://www.welbeza.com/robocraft/signup/");
	}
	
	public void OnClickLoginButton()
	{
		// An empty field only sets an error message, which Update shows on the next frame, and no
		// connection is attempted.
		if (username.value == string.Empty)
		{
			m_loginError = StringTable.Instance.GetBody(ServiceCodes.LOGIN_FAIL_USERNAME);
			return;
		}
		
		if (password.value == string.Empty)
		{
			m_loginError = StringTable.Instance.GetBody(ServiceCodes.LOGIN_FAIL_PASSWORD);
			return;
		}
		
		// Copying the current input text means Authenticate uses what is typed, even if no submit
		// event fired.
		Handle_username(username.value);
		Handle_password(password.value);
		
		loadingScreen.gameObject.SetActive(true);
		Print.Log("Starting coroutine CheckLoginTimeout ...");

		// The watchdog only logs after 60 seconds and does not cancel the login; a valid
		// "playerInfo" reply stops it.
		m_loginTimeout = TaskRunner.Instance.CreateTask(CheckLoginTimeout());
		m_loginTimeout.Start();

		ConnectionErrorHandler.Instance().ConfigureHandler(true, OnMetricsSubmit);
		// If an update is needed, HandleNeedsToUpdate only hides the loading screen; otherwise
		// HandleUpToDate starts authentication.
		CheckGameVersion.Instance.CheckUpdateNeeded(HandleNeedsToUpdate, HandleUpToDate);
		
	}

	IEnumerator CheckLoginTimeout()
	{
		yield return new WaitForSeconds(60f);
		// Logging the loading screen text records which stage the login was stuck on.
		Analytics.LogErrorWithTrace("playerIO", "Login is taking more than 60 seconds. loadingScreen.text = " + loadingScreen.text);
	}
	
	void OnApplicationQuit()
	{
		Analytics.LogErrorWithTrace("playerIO", "Login.OnApplicationQuit _errorStatus:" + loadingScreen.text);
	}
	
	public void OnClickRecoverPassword()
	{
		loadingScreen.gameObject.SetActive(true);
		// Recovery uses m_usernameTemp, the last submitted or saved name, which may differ from
		// the text currently in the input. Success shows a confirmation dialog, and failure goes
		// through HandleError.
		ConnectionManager.GetInstance().RecoverPassword(m_usernameTemp, 
			delegate() 
				{ 
					loadingScreen.gameObject.SetActive(false);
					GenericErrorData errorData = new GenericErrorData("Password Reset Email Sent", 
						                                      NetworkMessageKeys.CubeCountKey, 
						                                      "OK",
						                                      OnClickRecoverPasswordOK);
					errorDialog.Open(errorData);
				}
			, HandleError);
	}
	void HandleConnect(Client client)
	{
		Print.Log("HandleConnect");
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuOpen));
		Analytics.TrackRaw(m_usernameTemp);
		gameAnalytics.SetActive(true);
		Analytics.TrackSessionStart();
		
		// Remember-me saves both the encrypted user and the password; otherwise only the password
		// key is deleted and the last user stays saved.
		if (m_isRememberMe)
		{
			PlayerPrefs.SetString("previousUser", StringUtil.Encrypt(m_usernameTemp));
			PlayerPrefs.SetString("previousPassword", StringUtil.Encrypt(m_passwordTemp));
		}
		else
		{
			PlayerPrefs.DeleteKey("previousPassword");
		}
		
		PlayerPrefs.SetInt("rememberMe", m_isRememberMe ? 1 : 0);
		
		
		loadingScreen.text = StringTable.Instance.GetBody(ServiceCodes.JOINING_ROBOCRAFT);
		// On success, the bulletin board is kept, handlers for both "playerInfo" and "promo"
		// replies are registered, and then the message is sent. An exception in this callback is
		// only logged.
		ConnectionManager.GetInstance().ConnectToRoom((MessageRouter bulletinBoard) =>
                                   {
										try {
											Print.Log("Bulletin board created.");
											loadingScreen.text = StringTable.Instance.GetBody(ServiceCodes.VALIDATE_USER);
	                                        PlayerIOClient.Message msg = PlayerIOClient.Message.Create("playerInfo");
	                                        // The message always carries one string, either the
	                                        // promo code or an empty string.
	                                        if (promo.value != null && promo.value != string.Empty)
	                                            msg.Add(promo.value);
	                                        else
	                                            msg.Add(string.Empty);
	                                        m_bulletinBoard = bulletinBoard;
	                                        m_bulletinBoard.RegisterMessageHandlers(new string[] { "playerInfo", "promo" }, OnPlayerInfo);
	                                        m_bulletinBoard.SendWithCallback(msg, HandleJoinResyncLobbyErrored);
										} catch (System.Exception ex) {
											Analytics.LogErrorWithTrace("playerIO", "Login.HandleConnect " + ex.Message);
										}
                                   },
                                   delegate(System.Exception e, bool fatal)
                                   {
		                            	// A failed join drops the board and surfaces the error
		                            	// through Update.
		                            	m_bulletinBoard = null;
		                                Analytics.LogErrorWithTrace("playerIO", "Login.HandleConnect.JoinOnlineLobby " + e.Message);
										m_loginError = "OnErrorCallback: " + e.Message;
                                   });
	}
	
	void OnPlayerInfo(object sender, PlayerIOClient.Message message)
	{
		Print.Log("OnPlayerInfo");
		// Any reply ends use of the board for this login.
		m_bulletinBoard = null;
		switch (message.Type)
		{
		case "playerInfo":
			Print.Log("Player info valid.");
			// The reply's first value is a bool forwarded to TutorialService.
			TutorialService.SetPlayerValid(message.GetBoolean(0));

			// If level loading fails, this shows the service's error body, with the exception
			// message appended when one exists.
			System.Action<Svelto.ServiceLayer.ServiceBehaviour> onErrorCallBack = (Svelto.ServiceLayer.ServiceBehaviour behaviour) =>
			{
				Analytics.LogErrorWithTrace("playerIO", "Login.PostLoginSetup.OnErrorCallBack" + (behaviour.exceptionThrown != null ? behaviour.exceptionThrown.Message : string.Empty));
				Debug.LogError("OnErrorCallBack");
				loadingScreen.gameObject.SetActive(false);
				m_loginError = behaviour.errorBody;
				if (behaviour.exceptionThrown != null)
				{
					Debug.LogError(behaviour.exceptionThrown.Message);
					Debug.LogError(behaviour.exceptionThrown.StackTrace);
					m_loginError = m_loginError + "\n\n" + behaviour.exceptionThrown.Message;
				}
			};

			RoomConnectionManager.GetInstance().ConnectToOwnRoom();
			// Error handling is handed back before loading, so later connection errors no longer
			// feed this screen, and the watchdog is stopped so it stays silent.
			ConnectionErrorHandler.Instance().ConfigureHandler(false, null);
			m_loginTimeout.Stop();
			LevelLoader.StartLoading(onErrorCallBack, false, loadingScreen);
			break;
		case "promo":
			// The server's text becomes the error shown, and the promo field is cleared so a retry
			// is sent without it.
			m_loginError = message.GetString(0);
			Analytics.LogErrorWithTrace("playerIO", "Invalid promo code - " + m_loginError);
			promo.value = string.Empty;
			break;
		default:
			Analytics.LogErrorWithTrace("playerIO", "Invalid type. OnPlayerInfo");
			m_loginError = "OnPlayerInfo UnknownBulletinMessageType";
			break;
		}
	}

	void HandleError(PlayerIOError error)
	{
		Analytics.LogErrorWithTrace("playerIO", "Login.HandleError " + error.Message);
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuClosed));
		m_loginError = error.Message;
	}
	
	void Update()
	{
		// Each pending error opens the dialog once: the title falls back to the generic login-fail
		// title, and both fields are cleared afterwards.
		if (m_loginError != string.Empty)
		{
			loadingScreen.gameObject.SetActive(false);
			GenericErrorData errorData = new GenericErrorData(m_loginErrorTitle != string.Empty? m_loginErrorTitle : StringTable.Instance.GetTitle(ServiceCodes.LOGIN_FAIL), 
			                                                          m_loginError != string.Empty? m_loginError : StringTable.Instance.GetBody(ServiceCodes.LOGIN_FAIL), 
			                                                          "OK", 
			                                                          OnClickLoginErrorOK);
			errorDialog.Open(errorData);
			Debug.LogError("Login failed - " + m_loginError);
			m_loginErrorTitle = string.Empty;
			m_loginError = string.Empty;
		}
	}

	void HandleUpToDate()
	{
		// Authenticates with the stored credentials; success continues in HandleConnect and
		// failure in HandleError.
		ConnectionManager.GetInstance().Authenticate(m_usernameTemp, 
			m_passwordTemp, 
			HandleConnect,
			HandleError);
	}

	void HandleNeedsToUpdate()
	{
		loadingScreen.gameObject.SetActive(false);
	}

	public void Listen<T>(T message)
	{
		// Signals from child objects such as LoginButton arrive here and are matched by string
		// equality.
		if (message.Equals(MessageStrings.LOGIN_BUTTON_PRESSED))
			OnClickLoginButton();
		else if (message.Equals(OpenForgotPasswordLink))
			OnClickRecoverPassword();
	}

	void OnClickRecoverPasswordOK()
	{
		errorDialog.Close();
	}

	void OnClickLoginErrorOK()
	{
		errorDialog.Close();
	}

	void HandleJoinResyncLobbyErrored(System.Exception e)
	{
		m_bulletinBoard = null;
		// An error already pending or shown is not overwritten by this later failure.
		if (string.IsNullOrEmpty(m_loginError) && !errorDialog.isOpen)
		{
			m_loginError = "Bulletin board failed to respond.\n\n" + e.Message;
		}
	}
}
