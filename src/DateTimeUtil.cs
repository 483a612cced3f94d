using System;

// Unix time in seconds.
public static class DateTimeUtil {
	public static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static double CurrentUnix { get { return ToUnix(DateTime.UtcNow); } }

	public static double ToUnix(this DateTime time) {
		return (time.ToUniversalTime() - unixEpoch).TotalSeconds;
	}

	// True when the time stored under prefKey is not from today (local date); store saves now.
	public static bool IsUniqueToday(string prefKey, bool store) {
		int last = SecurePrefs.GetInt(prefKey, -1);
		bool unique = last < 0 || unixEpoch.AddSeconds(last).ToLocalTime().Date != DateTime.Now.Date;
		if (unique && store) SecurePrefs.SetInt(prefKey, (int)CurrentUnix);
		return unique;
	}
}
