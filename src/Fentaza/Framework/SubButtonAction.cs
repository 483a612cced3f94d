// Own enum of the publisher's SDK (issue 9), from its callers: which sub-button of an inbox item was pressed.
namespace Fentaza.Framework
{
	public enum SubButtonAction
	{
		Claim,
		Delete
	}
}
