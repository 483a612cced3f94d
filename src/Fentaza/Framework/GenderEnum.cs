// An enum of the publisher's SDK: cast to UnityEngine.Cloud.Analytics.Gender, so in its order.
namespace Fentaza.Framework
{
	public enum GenderEnum
	{
		Male,
		Female,
		Unknown
	}
}
