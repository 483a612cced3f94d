// A class of the publisher's SDK: the device's id.
using UnityEngine;

namespace Fentaza.Framework
{
	public static class DeviceInfo
	{
		public static string GetUniqueID()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
