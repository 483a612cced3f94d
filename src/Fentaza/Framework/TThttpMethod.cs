// Own enum of the publisher's SDK (issue 9), from its callers: the HTTP method of a REST request.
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
