/*
 * Stands in for GameAnalytics' GA, GA_Error and GA_User: nothing is sent; each event is printed.
 */
using UnityEngine;

public static class GA
{
    public static readonly GA_API API = new GA_API();

    public static readonly GA_Settings SettingsGA = new GA_Settings();
}

public sealed class GA_Settings
{
    public string Build;
}

public sealed class GA_API
{
    public readonly GA_GenericInfo GenericInfo = new GA_GenericInfo();
    public readonly GA_Design Design = new GA_Design();
    public readonly GA_Error Error = new GA_Error();
    public readonly GA_Business Business = new GA_Business();
    public readonly GA_User User = new GA_User();
}

public sealed class GA_GenericInfo
{
    public void SetCustomUserID(string customID)
    {
        Debug.Log("GA: user " + customID);
    }
}

public sealed class GA_Design
{
    public void NewEvent(string eventName)
    {
        Debug.Log("GA: design " + eventName);
    }

    public void NewEvent(string eventName, float eventValue)
    {
        Debug.Log("GA: design " + eventName + " " + eventValue);
    }
}

public sealed class GA_Error
{
    public enum SeverityType { critical, error, warning, info, debug }

    public void NewEvent(SeverityType severity, string message)
    {
        Debug.Log("GA: error " + severity + " " + message);
    }
}

public sealed class GA_Business
{
    public void NewEvent(string eventName, string currency, int amount)
    {
        Debug.Log("GA: business " + eventName + " " + currency + " " + amount);
    }
}

public sealed class GA_User
{
    public enum Gender { Unknown, Male, Female }

    public void NewUser(Gender gender, int? birthYear, int? friendCount)
    {
        Debug.Log("GA: new user " + gender);
    }
}
