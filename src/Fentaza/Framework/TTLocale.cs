// A class of the publisher's SDK: the device's language and country, sent as request headers.
using System.Globalization;

namespace Fentaza.Framework
{
	public static class TTLocale
	{
		public static string Language { get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; } }
		public static string Country { get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; } }
	}
}
