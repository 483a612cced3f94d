// An interface of the publisher's SDK: the player's membership token, sent as "Bearer".
namespace Fentaza.Framework
{
	public interface IAuthenticationToken
	{
		string membershipToken { get; }
	}

	public class TTAuthenticationToken : IAuthenticationToken
	{
		public string membershipToken { get; set; }
	}
}
