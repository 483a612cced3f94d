// A helper of the publisher's SDK: whether a boxed value is a number.
namespace Fentaza.Framework
{
	public static class ObjectExtensions
	{
		public static bool isNumeric(this object o)
		{
			return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong
				|| o is float || o is double || o is decimal;
		}
	}
}
