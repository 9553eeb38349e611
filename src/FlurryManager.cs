/*
 * Turns game moments into Flurry analytics events. Each public method fills a new string
 * dictionary with named values and passes it, with an event name, to the private Send, which logs
 * it through FlurryAndroid. Numbers and DateTime values are written with the invariant culture, so
 * the text does not change with the device's language settings. The methods are static and share
 * no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's analytics wrapper. Each Send method hands one event, with its values as named parameters, to
/// Flurry. Times are written as "yyyy-MM-dd HH:mm:ss".
/// </summary>
public class FlurryManager : MonoBehaviour
{
	private static string FormatTime(DateTime time)
	{
		// HH is the 24-hour clock, so 2 pm is written as hour 14. The invariant culture keeps the
		// separators fixed on every device.
		return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	private static void Send(string eventName, Dictionary<string, string> parameters)
	{
		// The false flag logs the event as a plain, untimed event.
		FlurryAndroid.logEvent(eventName, parameters, false);
	}

	public static void SendInstall(DateTime time)
	{
		// Dictionary.Add throws on a duplicate key, so each method adds every key only once.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("time", FormatTime(time));
		Send("install", parameters);
	}

	public static void SendLaunch(DateTime time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("time", FormatTime(time));
		Send("launch", parameters);
	}

	public static void SendMissionStart(string environment, DateTime time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("environment", environment);
		parameters.Add("time", FormatTime(time));
		Send("mission_start", parameters);
	}

	public static void SendXPLevelUp(string environment, int xpLevel, int lastWave, DateTime time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("environment", environment);
		parameters.Add("xp_level", xpLevel.ToString(CultureInfo.InvariantCulture));
		parameters.Add("last_wave", lastWave.ToString(CultureInfo.InvariantCulture));
		parameters.Add("time", FormatTime(time));
		Send("xp_level_up", parameters);
	}

	/// <summary>
	/// The time here is a string that the caller has already formatted, and it is sent unchanged.
	/// </summary>
	public static void SendItemPurchaseStatistics(string item, string time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("item", item);
		parameters.Add("time", time);
		Send("item_purchase", parameters);
	}

	public static void SendItemPurchaseStatisticsCompleted(string item, string time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("item", item);
		parameters.Add("time", time);
		Send("item_purchase_completed", parameters);
	}

	public static void SendWeaponsPurchaseStatistics(string weapon, int amount, DateTime time)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("weapon", weapon);
		parameters.Add("amount", amount.ToString(CultureInfo.InvariantCulture));
		parameters.Add("time", FormatTime(time));
		Send("weapons_purchase", parameters);
	}

	/// <summary>
	/// Only the environment is sent with this event, with no time.
	/// </summary>
	public static void SendWeaponsUsageData(string environment)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("environment", environment);
		Send("weapons_usage", parameters);
	}

	public static void SendAchievementsEarnedStatistics(string time, string achievement)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("achievement", achievement);
		parameters.Add("time", time);
		Send("achievement_earned", parameters);
	}

	/// <summary>
	/// The gnomeros count is sent as a plain integer string, with no group separators.
	/// </summary>
	public static void SendEconomyStatistics(string scene, int gnomeros)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("scene", scene);
		parameters.Add("gnomeros", gnomeros.ToString(CultureInfo.InvariantCulture));
		Send("economy", parameters);
	}

	public static void SendPlayerDeathStatistics(string environment, string killedBy, float timeSurvived, int coinsEarned, int totalCoins, int currentXP, int currentLevel)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("environment", environment);
		parameters.Add("killed_by", killedBy);
		// The "0.0" format rounds to one decimal place and uses a dot, so 12.345 seconds is sent
		// as "12.3".
		parameters.Add("time_survived", timeSurvived.ToString("0.0", CultureInfo.InvariantCulture));
		parameters.Add("coins_earned", coinsEarned.ToString(CultureInfo.InvariantCulture));
		parameters.Add("total_coins", totalCoins.ToString(CultureInfo.InvariantCulture));
		parameters.Add("current_xp", currentXP.ToString(CultureInfo.InvariantCulture));
		parameters.Add("current_level", currentLevel.ToString(CultureInfo.InvariantCulture));
		Send("player_death", parameters);
	}
}
