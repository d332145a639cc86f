/*
 * The login scene's objects that the login jobs look up: Login on the root with its name, password
 * and promo inputs, remember-me toggle, error dialogue (with its OK button), loading screen (with
 * its slider), Steam logo and analytics objects (the dialogue, loading screen and slider hidden
 * until shown), and the login, forgot-password and register buttons under it; a click on the toggle
 * tells Login its new value. The host adds them before the first frame, as the scene would hold
 * them.
 */
using UnityEngine;
using static SceneObjects;

public static class LoginScene
{
    public static void Add(GameObject root)
    {
        Login login = root.AddComponent<Login>();
        login.username = Child(root, "Username").AddComponent<LoginInput>();
        login.password = Child(root, "Password").AddComponent<LoginInput>();
        login.promo = Child(root, "Promo").AddComponent<UIInput>();
        login.rememberMe = Child(root, "RememberMe").AddComponent<UIToggle>();
        login.errorDialog = Child(root, "ErrorDialog").AddComponent<GenericErrorDialogue>();
        Add<UIGenericButtonBroadcaster>(login.errorDialog.gameObject, "Confirm").buttonType = ButtonType.Confirm;
        login.loadingScreen = Child(root, "LoadingScreen").AddComponent<GenericLoadingScreen>();
        login.loadingScreen.slider = Child(login.loadingScreen.gameObject, "Slider").AddComponent<UISlider>();
        login.steamLogo = Child(root, "SteamLogo");
        login.gameAnalytics = Child(root, "GameAnalytics");
        Child(root, "LoginButton").AddComponent<LoginButton>();
        Child(root, "ForgotPassword").AddComponent<ForgotPassword>();
        Child(root, "Register").AddComponent<SceneButton>().Target(login, "OnClickRegisterButton");
        login.rememberMe.gameObject.AddComponent<SceneButton>().Target(login, "OnValueChangeRememberMe");
        login.errorDialog.gameObject.SetActive(false);
        login.loadingScreen.gameObject.SetActive(false);
        login.loadingScreen.slider.gameObject.SetActive(false);
    }

    // What the scene sets on an NGUI button or toggle whose click calls a method of Login by name.
    sealed class SceneButton : MonoBehaviour
    {
        Login login;
        string method;

        public void Target(Login target, string methodName)
        {
            login = target;
            method = methodName;
        }

        void OnClick()
        {
            login.SendMessage(method);
        }
    }
}
