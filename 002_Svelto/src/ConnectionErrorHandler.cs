/*
 * Listens on a connection for one particular message type and, on the first such message, reports
 * it either to a handler the caller supplies or through a blocking error dialog whose button quits
 * the application. A single lazily created instance holds all the state. Initialize supplies the
 * factory and screen manager that the dialog path needs, Subscribe hooks a connection, and
 * ConfigureHandler picks which reporting path is used. The _isHandled flag makes the handler act
 * only once, and Subscribe and ConfigureHandler both clear it so that a later message is handled
 * again.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using PlayerIOClient;
using Services.Web;
using UnityEngine;

internal sealed class ConnectionErrorHandler
{
    private static ConnectionErrorHandler _instance;
    private Svelto.Context.GameObjectFactory _factory;
    private GuiScreenManager _screenManager;
    private MaintenanceDialog _maintenanceDialog;
    private Action<string> _customHandler;
    private bool _useCustomHandler;
    /// <summary>
    /// Set on the first matching message and checked before acting, so repeats are ignored until
    /// Subscribe or ConfigureHandler clears it.
    /// </summary>
    private bool _isHandled;

    private ConnectionErrorHandler()
    {
    }

    public static ConnectionErrorHandler Instance()
    {
        if (_instance == null)
            Setup();

        return _instance;
    }

    private static void Setup()
    {
        _instance = new ConnectionErrorHandler();
    }

    private void SetMaintenanceFlag(bool isHandled)
    {
        _isHandled = isHandled;
    }

    public bool IsHandled()
    {
        return _isHandled;
    }

    public void Initialize(Svelto.Context.GameObjectFactory factory, GuiScreenManager screenManager)
    {
        _factory = factory;
        _screenManager = screenManager;
    }

    public void Subscribe(Connection connection)
    {
        SetMaintenanceFlag(false);

        connection.OnMessage -= MaintenanceMessageHandler;
        connection.AddOnMessage(MaintenanceMessageHandler);
    }

    public void ConfigureHandler(bool useCustomHandler, Action<string> customHandler)
    {
        SetMaintenanceFlag(false);

        _useCustomHandler = useCustomHandler;
        _customHandler = customHandler;
    }

    private void MaintenanceMessageHandler(object sender, Message m)
    {
        if (m.Type == StringDecoder.GetString(-62457465) && !IsHandled())
        {
            SetMaintenanceFlag(true);

            Print.Log(StringDecoder.GetString(-62457427));

            // When the message has no arguments, text stays null, and that null is what the custom
            // handler or the dialog receives.
            string text = null;

            if (m.Count > 0)
            {
                text = m.GetString(0);
            }

            ShowMaintenanceDialog(text);
        }
    }

    private void ShowMaintenanceDialog(string text)
    {
        if (_useCustomHandler)
        {
            _customHandler(text);
        }
        else
        {
            GenericErrorData errorData = new GenericErrorData(StringDecoder.GetString(-62457780), 
                text, StringDecoder.GetString(-62457733), () =>
                {
                    Print.Log(StringDecoder.GetString(-62457746));
                    Application.Quit();
                });

            // _factory and _screenManager are used only on this default path, so Initialize must
            // have run before a matching message arrives here.
            GenericErrorDialogue popupComponent = _factory.Build(Prefabs.GenericError).GetComponent<GenericErrorDialogue>();
            popupComponent.Open(errorData);
            _screenManager.SetInputLocked(true);
        }
    }
}
