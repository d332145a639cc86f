/*
 * Forwards game events to AnalyticsLogger through one static method per event kind. Most methods
 * pair a specific event with a categorized event that shares the category key passed as -62491673.
 * Event names come from StringDecoder keys. Two throttled methods keep timestamps in static fields
 * so that they send at most once per 60 seconds of Time.time. Other methods derive values before
 * sending: a bucketed price range, a revenue price estimated from a currency amount, or one event
 * per index in a range.
 */
using UnityEngine;

internal static class Analytics
{
	/// <summary>
	/// Starts at -60 so that the first TrackThrottledTip fires as soon as Time.time is above zero.
	/// At Time.time 0 the difference is exactly 60, which fails the strict check.
	/// </summary>
	private static float sLastTipTime = -60f;

	/// <summary>
	/// Throttle timestamp for TrackThrottledNotice, with the same -60 start as sLastTipTime.
	/// </summary>
	private static float sLastNoticeTime = -60f;

	/// <summary>
	/// Sets the user id on the logger and sends no event.
	/// </summary>
	public static void TrackRaw(string userId)
	{
		AnalyticsLogger.SetUserId(userId);
	}

	public static void TrackLabel(string userId)
	{
		AnalyticsLogger.RegisterNewUser(userId);
	}

	/// <summary>
	/// Logs the session event, then calls the logger's reserved hook.
	/// </summary>
	public static void TrackSessionStart()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491843));
		AnalyticsLogger.ReservedHook();
	}

	public static void TrackCustom(string versionNumber)
	{
		AnalyticsLogger.SetBuildVersion(versionNumber);
	}

	public static void TrackMenuOpened()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491864));
	}

	public static void TrackGameStart()
	{
		// Sends a three-part event with a status key, then a categorized event under the shared
		// category.
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491694), StringDecoder.GetString(-62491710), StringDecoder.GetString(-62491658));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62491754));
	}

	public static void TrackGameNotStarted()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491694), StringDecoder.GetString(-62491774), StringDecoder.GetString(-62491658));
	}

	/// <summary>
	/// Same status key as TrackGameStart, but the caller's mode replaces the fixed third part and
	/// no categorized event follows.
	/// </summary>
	public static void TrackGameCustom(string mode)
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491694), StringDecoder.GetString(-62491710), mode);
	}

	public static void TrackGameStartedWithMode(string mode)
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491694), StringDecoder.GetString(-62491774), mode);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62491723));
	}

	public static void TrackGameFinished()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491694), StringDecoder.GetString(-62491774), StringDecoder.GetString(-62492072));
	}

	public static void TrackThrottledNotice()
	{
		// Sends only when more than 60 seconds have passed since the last send. The timestamp
		// updates only on a send, so calls in between are dropped rather than deferred.
		if (Time.time - sLastNoticeTime > 60f)
		{
			sLastNoticeTime = Time.time;
			AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492085));
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492044));
		}
	}

	public static void TrackHintShown()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492063));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492141));
	}

	public static void TrackThrottledTip()
	{
		// Same 60-second throttle as TrackThrottledNotice, with its own timestamp, so tips and
		// notices do not block each other.
		if (Time.time - sLastTipTime > 60f)
		{
			sLastTipTime = Time.time;
			AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492103));
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492124));
		}
	}

	/// <summary>
	/// Logs the caller's detail under its own category, then the shared category event.
	/// </summary>
	public static void TrackDetail(string detail)
	{
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491949), detail);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62491965));
	}

	public static void TrackPanelOpened()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491932));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492014));
	}

	public static void TrackButtonPressed()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491980));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492328));
	}

	public static void TrackRewardClaimed()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492290));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492312));
	}

	public static void TrackShopOpened()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492394));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492359));
	}

	public static void TrackTutorialStep()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492200));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492213));
	}

	public static void TrackEventFlag()
	{
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492174));
	}

	public static void TrackLevelLoaded()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492263));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492228));
	}

	/// <summary>
	/// The uint is cast to int, so under the default unchecked cast values above int.MaxValue
	/// arrive negative. The same cast applies to every uint value sent by this class.
	/// </summary>
	public static void TrackCountEvent(uint value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62492253), StringDecoder.GetString(-62492594), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492601));
	}

	public static void TrackCountOnly(uint value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62492557), (int)value);
	}

	/// <summary>
	/// Sends three events: a fixed-value event, the shared category event, and the value formatted
	/// with the format string keyed -62492614.
	/// </summary>
	public static void TrackNumberValue(int value)
	{
		AnalyticsLogger.LogFixedEvent(value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492646));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62492668), value.ToString(StringDecoder.GetString(-62492614)));
	}

	public static void TrackRangeRun(uint from, uint to)
	{
		// One categorized event per index from `from` inclusive to `to` exclusive. For example, 3
		// to 6 sends indices 3, 4 and 5, and from >= to sends nothing.
		for (uint i = from; i < to; i++)
		{
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62492621), i.ToString(StringDecoder.GetString(-62492614)));
		}
	}

	/// <summary>
	/// Same range walk as TrackRangeRun under a different category key.
	/// </summary>
	public static void TrackRangeSkip(uint from, uint to)
	{
		for (uint i = from; i < to; i++)
		{
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62492459), i.ToString(StringDecoder.GetString(-62492614)));
		}
	}

	public static void TrackResetEvent()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62492418));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62492437));
	}

	public static void TrackSizedEvent(uint value, uint size, bool flag)
	{
		// The flag picks one of two state strings, which become the third part of the four-part
		// event alongside the size as text.
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62492495), StringDecoder.GetString(-62490786), state, size.ToString(), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62490801));
	}

	/// <summary>
	/// Differs from TrackSizedEvent only in the second key. Like TrackSizedEvent and
	/// TrackSizedEventC, it also sends the shared category event.
	/// </summary>
	public static void TrackSizedEventB(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62492495), StringDecoder.GetString(-62490761), state, size.ToString(), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62490801));
	}

	public static void TrackSizedEventC(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62492495), StringDecoder.GetString(-62490774), state, size.ToString(), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62490801));
	}

	/// <summary>
	/// TrackSizedEventD through TrackSizedEventI use a different first key and send only the
	/// four-part event, with no shared category event.
	/// </summary>
	public static void TrackSizedEventD(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490863), state, size.ToString(), (int)value);
	}

	public static void TrackSizedEventE(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490874), state, size.ToString(), (int)value);
	}

	public static void TrackSizedEventF(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490825), state, size.ToString(), (int)value);
	}

	public static void TrackSizedEventG(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490761), state, size.ToString(), (int)value);
	}

	public static void TrackSizedEventH(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490774), state, size.ToString(), (int)value);
	}

	public static void TrackSizedEventI(uint value, uint size, bool flag)
	{
		string state = !flag ? StringDecoder.GetString(-62492542) : StringDecoder.GetString(-62492532);
		AnalyticsLogger.LogQuadEventWithValue(StringDecoder.GetString(-62490852), StringDecoder.GetString(-62490843), state, size.ToString(), (int)value);
	}

	public static void TrackProgress(uint value, uint step)
	{
		// Sends the step number as text in the third slot, with the value attached.
		AnalyticsLogger.LogTripleEventWithValue(StringDecoder.GetString(-62490664), StringDecoder.GetString(-62490675), step.ToString(), (int)value);
	}

	public static void TrackValue(uint value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62490686), (int)value);
	}

	public static void TrackSimple()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62490641));
	}

	/// <summary>
	/// The level methods log a value event and then a plain event under the same category key.
	/// TrackLevelExtra sends only the value event.
	/// </summary>
	public static void TrackLevelScore(uint value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62490745), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62490700));
	}

	public static void TrackLevelTime(uint value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62490719), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62491050));
	}

	public static void TrackLevelBonus(uint value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62491069), (int)value);
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62491018));
	}

	public static void TrackLevelExtra(uint value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490730), StringDecoder.GetString(-62491107), (int)value);
	}

	public static void TrackCoins(uint value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491121), (int)value);
	}

	public static void TrackGems(uint value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491073), (int)value);
	}

	public static void TrackXp(uint value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491090), (int)value);
	}

	/// <summary>
	/// The outcome chooses which of two labels the count is logged under.
	/// </summary>
	public static void TrackCountByOutcome(int count, bool outcome)
	{
		if (outcome)
		{
			AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490914), StringDecoder.GetString(-62490940), count);
		}
		else
		{
			AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62490914), StringDecoder.GetString(-62490890), count);
		}
	}

	/// <summary>
	/// The flag chooses one of two shared-category events. Nothing else is sent.
	/// </summary>
	public static void TrackFlag(bool flag)
	{
		if (flag)
		{
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62490911));
		}
		else
		{
			AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62490993));
		}
	}

	public static void TrackStock(int value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62490954), value);
	}

	public static void TrackStockChange(int value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491303), value);
	}

	public static void TrackPair(string first, string second)
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491266), first, second);
	}

	/// <summary>
	/// Writes key, separator and value to the Unity error log. It then captures the current stack
	/// trace with file information and sends key, value and trace to the logger.
	/// </summary>
	public static void LogErrorWithTrace(string key, string value)
	{
		Debug.LogError(key + StringDecoder.GetString(-62491294) + value);
		System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);
		AnalyticsLogger.LogDebugError(key, value, stackTrace.ToString());
	}

	public static void TrackFailure(string reason)
	{
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491366), reason);
	}

	public static void TrackWarning(string reason)
	{
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491386), reason);
	}

	public static void TrackReset()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491352));
		AnalyticsLogger.LogCategorizedEvent(StringDecoder.GetString(-62491673), StringDecoder.GetString(-62491173));
	}

	/// <summary>
	/// Counts one occurrence and logs the value under the same key.
	/// </summary>
	public static void TrackBegin(uint value)
	{
		AnalyticsLogger.LogCounter(StringDecoder.GetString(-62491198), 1u);
		AnalyticsLogger.LogDesignAndBusinessEvent(StringDecoder.GetString(-62491198), value);
	}

	/// <summary>
	/// Like TrackBegin, but adds the caller's count instead of 1.
	/// </summary>
	public static void TrackBeginEnd(uint value, uint count)
	{
		AnalyticsLogger.LogCounter(StringDecoder.GetString(-62491149), count);
		AnalyticsLogger.LogDesignAndBusinessEvent(StringDecoder.GetString(-62491149), value);
	}

	public static void TrackCounter(int value)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491168), value);
	}

	/// <summary>
	/// Buckets the price into a 10-wide range. 25 gives floor 2 and ceiling 3, so the range is 20
	/// to 30. An exact multiple such as 30 has equal floor and ceiling, and the bump makes it 30 to
	/// 40. A price of 0 gives 0 to 10.
	/// </summary>
	public static void TrackPriceRange(float price)
	{
		int lower = Mathf.FloorToInt(price / 10f);
		int upper = Mathf.CeilToInt(price / 10f);
		if (upper == lower)
		{
			upper++;
		}
		string range;
		int lowerBound = lower * 10;
		range = lowerBound.ToString() + StringDecoder.GetString(-62491251) + (upper * 10).ToString();
		// The range is logged under one of two second keys, depending on whether the game is
		// multiplayer.
		if (GameSettings.IsMultiplayer())
		{
			AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491257), StringDecoder.GetString(-62491209), range);
		}
		else
		{
			AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491257), StringDecoder.GetString(-62491224), range);
		}
	}

	public static void TrackPromoShown()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491231), StringDecoder.GetString(-62491562), StringDecoder.GetString(-62491575));
	}

	public static void TrackPromoDismissed()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491231), StringDecoder.GetString(-62491562), StringDecoder.GetString(-62491526));
	}

	/// <summary>
	/// TrackPromoBought and TrackPromoSkipped reuse the key -62490843, which TrackSizedEventI also
	/// uses as its second key.
	/// </summary>
	public static void TrackPromoBought()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491231), StringDecoder.GetString(-62490843), StringDecoder.GetString(-62491547));
	}

	public static void TrackPromoSkipped()
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491231), StringDecoder.GetString(-62490843), StringDecoder.GetString(-62491631));
	}

	public static void TrackNamedCount(string name, uint count)
	{
		// The count goes into the event as text in the second slot, and the numeric value is
		// always 1.
		AnalyticsLogger.LogTripleEventWithValue(StringDecoder.GetString(-62491642), count.ToString(), name, 1);
	}

	/// <summary>
	/// Appends the index to the key, so each index gets its own counter and design event.
	/// TrackFlush then sends a trailing event.
	/// </summary>
	public static void TrackIndexed(uint index, uint value)
	{
		AnalyticsLogger.LogCounter(StringDecoder.GetString(-62491593) + index.ToString(), 1u);
		AnalyticsLogger.LogDesignAndBusinessEvent(StringDecoder.GetString(-62491593) + index.ToString(), value);
		TrackFlush();
	}

	public static void TrackFlush()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491615));
	}

	public static void TrackEntry(string name, uint amount)
	{
		AnalyticsLogger.LogNamedResourceEvent(name, amount, StringDecoder.GetString(-62492594));
	}

	/// <summary>
	/// Logs a named resource event under a different third key than TrackEntry, then adds the
	/// amount to the name's counter and logs the value.
	/// </summary>
	public static void TrackEntryRange(string name, uint amount, uint value)
	{
		AnalyticsLogger.LogNamedResourceEvent(name, amount, StringDecoder.GetString(-62491443));
		AnalyticsLogger.LogCounter(name, amount);
		AnalyticsLogger.LogDesignAndBusinessEvent(name, value);
	}

	/// <summary>
	/// Prefixes the name with a fixed key, counts one occurrence and logs the value.
	/// </summary>
	public static void TrackNamedIncrement(string name, uint value)
	{
		AnalyticsLogger.LogCounter(StringDecoder.GetString(-62491450) + name, 1u);
		AnalyticsLogger.LogDesignAndBusinessEvent(StringDecoder.GetString(-62491450) + name, value);
	}

	public static void TrackMoney(uint amount, float price)
	{
		AnalyticsLogger.LogRevenue(amount, price);
	}

	/// <summary>
	/// Logs revenue with a price estimated from the amount by ConvertToPrice.
	/// </summary>
	public static void TrackPrice(uint amount)
	{
		AnalyticsLogger.LogRevenue(amount, ConvertToPrice(amount));
	}

	/// <summary>
	/// Piecewise-linear map from amount to price. The bands meet at 4500 → 4.95, 10000 → 9.95,
	/// 25000 → 19.95, 65000 → 39.95 and 150000 → 79.95. Each band interpolates between its two
	/// anchor points, for example 17500 → 9.95 + 10 × 0.5 = 14.95.
	/// </summary>
	private static float ConvertToPrice(uint amount)
	{
		if (amount >= 150000u)
		{
			// At 150000 and above the price scales linearly from the top anchor, so 300000 →
			// 159.9.
			return (float)amount / 150000f * 79.95f;
		}
		if (amount >= 65000u)
		{
			float fraction = ((float)amount - 65000f) / 85000f;
			float price = 39.95f + 39.999996f * fraction;
			return price;
		}
		if (amount >= 25000u)
		{
			float fraction = ((float)amount - 25000f) / 40000f;
			float price = 19.95f + 20f * fraction;
			return price;
		}
		if (amount >= 10000u)
		{
			float fraction = ((float)amount - 10000f) / 15000f;
			float price = 9.95f + 10.000001f * fraction;
			return price;
		}
		if (amount >= 4500u)
		{
			float fraction = ((float)amount - 4500f) / 5500f;
			float price = 4.95f + 5f * fraction;
			return price;
		}
		// Below 4500 the price scales linearly from zero, so 2250 → 2.475.
		return (float)amount / 4500f * 4.95f;
	}

	public static void TrackNamedInt(string name, int value)
	{
		AnalyticsLogger.LogCategorizedEventWithValue(StringDecoder.GetString(-62491401), name, value);
	}

	public static void TrackNamedText(string name, string value)
	{
		AnalyticsLogger.LogTripleEvent(StringDecoder.GetString(-62491424), name, value);
	}

	public static void TrackMenuClosed()
	{
		AnalyticsLogger.LogEvent(StringDecoder.GetString(-62491501));
	}

	public static void TrackSlot(int slot)
	{
		AnalyticsLogger.LogEventWithValue(StringDecoder.GetString(-62491457), slot);
	}

	/// <summary>
	/// Does nothing and sends no event.
	/// </summary>
	public static void TrackNoop()
	{
	}
}
