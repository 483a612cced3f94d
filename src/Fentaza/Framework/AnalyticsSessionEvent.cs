/*
 * Holds one named timed session. The id and start time are fixed at construction, and the end time
 * is filled in when the session ends.
 */
namespace Fentaza.Framework
{
	public class AnalyticsSessionEvent
	{
		public string id { get; private set; }
		public string startTime { get; private set; }
		public string endTime { get; set; }

		public AnalyticsSessionEvent(string id, string startTime)
		{
			this.id = id;
			this.startTime = startTime;
		}
	}
}
