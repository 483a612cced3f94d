// A class of the publisher's SDK: one inbox item.
namespace Fentaza.Framework
{
	public class TTNotificationItemModel
	{
		public string title, message;

		public override string ToString() { return title + ": " + message; }
	}
}
