using System;

/// <summary>
/// Date maths for repeating local notifications.
/// </summary>
public static class DateHelper
{
	public enum DateInterval
	{
		NONE,
		DAILY,
		WEEKLY,
		MONTHLY
	}

	/// <summary>
	/// The "freq" values of the notification data: "daily", "weekly", "monthly"; anything else does not repeat.
	/// </summary>
	public static DateInterval GetDateIntervalFromString(string frequency)
	{
		switch(frequency)
		{
		case "daily":
			return DateInterval.DAILY;
		case "weekly":
			return DateInterval.WEEKLY;
		case "monthly":
			return DateInterval.MONTHLY;
		default:
			return DateInterval.NONE;
		}
	}

	/// <summary>
	/// A trigger in the past moves forward by whole intervals to the first date after now; one that does not
	/// repeat stays as it is.
	/// </summary>
	public static DateTime GetNearestFutureDate(DateTime now, DateTime trigger, DateInterval interval)
	{
		if(interval == DateInterval.NONE || trigger > now)
		{
			return trigger;
		}
		if(interval == DateInterval.MONTHLY)
		{
			int months = (now.Year - trigger.Year) * 12 + now.Month - trigger.Month;
			DateTime next = trigger.AddMonths(Math.Max(months, 0));
			return next > now ? next : trigger.AddMonths(months + 1);
		}
		long step = SecondsInInterval(trigger, interval);
		long steps = (long)((now - trigger).TotalSeconds / step) + 1;
		return trigger.AddSeconds(steps * step);
	}

	public static long GetSecondsBetweenDates(DateTime later, DateTime earlier)
	{
		return (long)(later - earlier).TotalSeconds;
	}

	/// <summary>
	/// The length of one interval starting at the given date; 0 for one that does not repeat.
	/// </summary>
	public static long SecondsInInterval(DateTime from, DateInterval interval)
	{
		switch(interval)
		{
		case DateInterval.DAILY:
			return 24L * 60 * 60;
		case DateInterval.WEEKLY:
			return 7L * 24 * 60 * 60;
		case DateInterval.MONTHLY:
			return (long)(from.AddMonths(1) - from).TotalSeconds;
		default:
			return 0;
		}
	}
}
