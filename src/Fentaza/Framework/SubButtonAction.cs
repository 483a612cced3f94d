// An enum of the publisher's SDK: which sub-button of an inbox item was pressed.
namespace Fentaza.Framework
{
	public enum SubButtonAction
	{
		Claim,
		Delete
	}
}
