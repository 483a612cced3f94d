// An enum of the publisher's SDK: the HTTP method of a REST request.
namespace Fentaza.Framework
{
	public enum TThttpMethod
	{
		Get,
		Post,
		Put,
		Delete
	}
}
