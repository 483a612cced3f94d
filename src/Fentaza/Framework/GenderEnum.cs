// Own enum of the publisher's SDK (issue 9), from its callers: cast to UnityEngine.Cloud.Analytics.Gender, so in its order.
namespace Fentaza.Framework
{
	public enum GenderEnum
	{
		Male,
		Female,
		Unknown
	}
}
