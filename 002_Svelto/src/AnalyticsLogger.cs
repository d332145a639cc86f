/// <summary>
/// Formats analytics events and forwards them to the GA design, error, business and user calls,
/// building multi-part names by joining the caller's parts with one decoded string (key -62494167).
/// A static isUserSet flag gates every Log method: until SetUserId or RegisterNewUser has passed an
/// id through SetCustomUserId, each of them returns without sending anything, so events raised
/// earlier are dropped, not queued. Integer and unsigned amounts are converted to float for design
/// events. SetBuildVersion and ReservedHook do not depend on the flag.
/// </summary>
internal static class AnalyticsLogger
{
    /// <summary>
    /// Set by SetCustomUserId and never cleared in this class, so after the first id every later
    /// Log call sends its event.
    /// </summary>
    private static bool isUserSet;

    private static void SetCustomUserId(string userId)
    {
        // The id is forwarded on every call, even when one was already set; only the flag update
        // is skipped on repeat calls.
        GA.API.GenericInfo.SetCustomUserID(userId);
        if (AnalyticsLogger.isUserSet)
            return;
        AnalyticsLogger.isUserSet = true;
    }

    public static void SetBuildVersion(string version)
    {
        // Writes straight to GA.SettingsGA.Build and is not gated by isUserSet, so it can run
        // before any user id exists.
        GA.SettingsGA.Build = version;
    }

    public static void ReservedHook()
    {
    }

    public static void LogEvent(string eventName)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(eventName);
    }

    public static void LogEventWithValue(string eventName, int value)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(eventName, (float) value);
    }

    public static void LogCategorizedEventWithValue(string category, string eventName, int value)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // The name is category, then the decoded joiner, then eventName; the int value is sent as
        // a float, e.g. 5 becomes 5f.
        GA.API.Design.NewEvent(category + StringDecoder.GetString(-62494167) + eventName, (float) value);
    }

    public static void LogCategorizedEvent(string category, string eventName)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(category + StringDecoder.GetString(-62494167) + eventName);
    }

    public static void LogTripleEventWithValue(string first, string second, string third, int value)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // The same decoded joiner goes between each pair of parts, keeping first, second and third
        // in order.
        GA.API.Design.NewEvent(first + StringDecoder.GetString(-62494167) + second + StringDecoder.GetString(-62494167) + third, (float) value);
    }

    public static void LogDebugError(string category, string eventName, string description)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // Sends a design event whose name starts with a fixed decoded prefix, then a separate
        // debug-severity error event carrying the full text.
        GA.API.Design.NewEvent(StringDecoder.GetString(-62506578) + category + StringDecoder.GetString(-62494167) + eventName);
        string message = category + StringDecoder.GetString(-62491294) + eventName;
        // Double quotes become apostrophes and line breaks become spaces in both the name part and
        // the description, so the error text stays on one line; a null description throws
        // NullReferenceException here, after the design event was already sent.
        string error = message.Replace('"', '\'').Replace('\n', ' ').Replace('\r', ' ');
        string details = description.Replace('"', '\'').Replace('\n', ' ').Replace('\r', ' ');
        GA.API.Error.NewEvent(GA_Error.SeverityType.debug, error + StringDecoder.GetString(-62491294) + details);
    }

    public static void LogTripleEvent(string first, string second, string third)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(first + StringDecoder.GetString(-62494167) + second + StringDecoder.GetString(-62494167) + third);
    }

    public static void LogQuadEventWithValue(string first, string second, string third, string fourth, int value)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(first + StringDecoder.GetString(-62494167) + second + StringDecoder.GetString(-62494167) + third + StringDecoder.GetString(-62494167) + fourth, (float) value);
    }

    public static void LogQuadEvent(string first, string second, string third, string fourth)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(first + StringDecoder.GetString(-62494167) + second + StringDecoder.GetString(-62494167) + third + StringDecoder.GetString(-62494167) + fourth);
    }

    public static void LogFixedEvent(int value)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // The event name is a fixed decoded string; only the value changes between calls.
        GA.API.Design.NewEvent(StringDecoder.GetString(-62492668), (float) value);
    }

    public static void LogNamedResourceEvent(string resource, uint amount, string name)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // The name order is prefix, name, joiner, resource, so resource ends up last even though
        // it is the first parameter.
        GA.API.Design.NewEvent(StringDecoder.GetString(-62506920) + name + StringDecoder.GetString(-62494167) + resource, (float) amount);
    }

    public static void LogCounter(string name, uint count)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(StringDecoder.GetString(-62506940) + name, (float) count);
    }

    public static void LogDesignAndBusinessEvent(string item, uint amount)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.Design.NewEvent(StringDecoder.GetString(-62506893) + item, (float) amount);
        // The same item name is also sent as a business event with a fixed decoded second argument
        // and the amount cast to int.
        GA.API.Business.NewEvent(StringDecoder.GetString(-62506893) + item, StringDecoder.GetString(-62491443), (int) amount);
    }

    public static void LogRevenue(double amount, float price)
    {
        if (!AnalyticsLogger.isUserSet)
            return;
        // Price is scaled by 100 and truncated toward zero, e.g. 2.5f becomes 250; amount appears
        // only inside the event name, through its default ToString.
        GA.API.Business.NewEvent(StringDecoder.GetString(-62506981) + amount.ToString(), StringDecoder.GetString(-62506694), (int) (price * 100f));
    }

    public static void SetUserId(string userId) { SetCustomUserId(userId); }

    public static void RegisterNewUser(string userId)
    {
        // The flag is set inside SetCustomUserId, so the check below passes whenever an id was
        // given, and NewUser is then sent with Unknown gender and two null values.
        AnalyticsLogger.SetCustomUserId(userId);
        if (!AnalyticsLogger.isUserSet)
            return;
        GA.API.User.NewUser(GA_User.Gender.Unknown, new int?(), new int?());
    }
}
