// An interface of the publisher's SDK: the signed-in player's profile.
using System.Collections.Generic;

namespace Fentaza.Framework
{
	public interface ITTPlayerProfile
	{
		List<TTAddressModel> Addresses { get; set; }
	}

	public class TTPlayerProfile : ITTPlayerProfile
	{
		public List<TTAddressModel> Addresses { get; set; } = new List<TTAddressModel>();
	}
}
