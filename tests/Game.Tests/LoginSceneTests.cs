/*
 * Area 4 on the login scene as the host's login mode builds it: the login button refuses an empty
 * name or password, then signs in, loads the game's data and the garage's level; the register button opens the
 * sign-up page; the forgot-password button sends the reset mail and shows the dialogue; a game
 * data request the server refuses shows the login error, which its OK button closes; a
 * maintenance notice from the server during login shows in the login error; a client older than
 * the version file names is not signed in. Quitting saves what remember-me kept for the next run.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LoginSceneTests
{
    [Fact]
    public void LoginRefusesAnEmptyNameOrPasswordThenSignsInLoadsTheDataAndEntersTheGarage()
    {
        Login login = Scenes.Login();
        GameDataCache.balancesByCubeType = null;
        GameDataCache.idLookup = null;
        Assert.Equal("pilot", login.username.value);
        Program.Feed("type login/Username !");
        Program.Feed("click login/LoginButton");
        Assert.True(login.errorDialog.isOpen);
        Assert.Equal(StringTable.Instance.GetBody(ServiceCodes.LOGIN_FAIL_USERNAME), login.errorDialog.shownData.body);

        Program.Feed("type login/Username pilot");
        Program.Feed("type login/Password");
        Program.Feed("click login/LoginButton");
        Assert.Equal(StringTable.Instance.GetBody(ServiceCodes.LOGIN_FAIL_PASSWORD), login.errorDialog.shownData.body);

        Program.Feed("type login/Password secret");
        Program.Feed("click login/RememberMe");
        Program.Feed("click login/LoginButton");
        Program.Feed("frames 8");

        Assert.Equal("pilot", ConnectionManager.GetInstance().GetUserId());
        Assert.Equal("pilot", StringUtil.Decrypt(PlayerPrefs.GetString("previousUser")));
        Program.Feed("frames 30");
        Assert.Equal(LevelLoader.LevelSceneName, Application.loadedLevelName);
        Assert.True(GameDataCache.balancesByCubeType.ContainsKey((CubeTypeID)2295832800));
        Assert.Equal(4u, GameDataCache.idLookup[1]);
        Assert.Null(GameObject.Find("login"));
        Assert.NotNull(GameObject.Find("garage").GetComponent<EditorContext>());

        // Quitting writes what remember-me kept to disk, where the next run's login reads it.
        Scenes.Quit();
        Engine.Reset();
        Assert.Equal("pilot", StringUtil.Decrypt(PlayerPrefs.GetString("previousUser")));
        Assert.Equal("secret", StringUtil.Decrypt(PlayerPrefs.GetString("previousPassword")));
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void AGameDataRequestTheServerRefusesShowsTheLoginErrorWhoseOkClosesIt()
    {
        Login login = Scenes.Login();
        // The server answers the player info and refuses the game data requests.
        string room = Path.Combine(Path.GetTempPath(), "login-room-" + Guid.NewGuid() + ".json");
        File.WriteAllText(room, "{ \"replies\": { \"playerInfo\": { \"type\": \"playerInfo\", \"values\": [ true ] } } }");
        PlayerIOClient.Multiplayer.RoomFile = room;
        try
        {
            Program.Feed("click login/LoginButton");
            Program.Feed("frames 30");
        }
        finally
        {
            PlayerIOClient.Multiplayer.RoomFile = null;
            File.Delete(room);
        }

        Assert.True(login.errorDialog.isOpen);
        Assert.Equal("", Application.loadedLevelName);
        Program.Feed("click login/ErrorDialog/Confirm");
        Assert.False(login.errorDialog.isOpen);
    }

    [Fact]
    public void ServerMaintenanceDuringLoginShowsTheNoticeInTheLoginError()
    {
        Login login = Scenes.Login();
        PlayerIOClient.Multiplayer.RoomFile = Path.Combine(AppContext.BaseDirectory, "LoginMaintenanceRoom.json");
        try
        {
            Program.Feed("click login/LoginButton");
            Program.Feed("frames 8");
        }
        finally
        {
            PlayerIOClient.Multiplayer.RoomFile = null;
        }

        bool handled = ConnectionErrorHandler.Instance().IsHandled();
        ConnectionErrorHandler.Instance().ConfigureHandler(false, null);

        Assert.True(handled);
        Assert.True(login.errorDialog.isOpen);
        Assert.Equal("Back at noon", login.errorDialog.shownData.body);
        Assert.Equal("", Application.loadedLevelName);
    }

    [Fact]
    public void AClientOlderThanTheVersionFileNamesIsNotSignedIn()
    {
        Login login = Scenes.Login();
        File.WriteAllText("version.ini", "2\n");
        try
        {
            Program.Feed("click login/LoginButton");
            Program.Feed("frames 4");
        }
        finally
        {
            File.Delete("version.ini");
        }

        Assert.Null(ConnectionManager.GetInstance().GetClient());
        Assert.False(login.loadingScreen.gameObject.activeSelf);
    }

    [Fact]
    public void RegisterOpensTheSignUpPageAndForgotPasswordShowsTheDialogue()
    {
        Login login = Scenes.Login();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Feed("click login/Register");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://", output.ToString());

        Program.Feed("click login/ForgotPassword");
        Program.Feed("frames 2");
        Assert.True(login.errorDialog.isOpen);
        Assert.Equal("Password Reset Email Sent", login.errorDialog.shownData.header);
    }
}
