// A class of the publisher's SDK: a player's address as the server keeps it (JSON).
using LitJson;

namespace Fentaza.Framework
{
	public class TTAddressModel
	{
		public string objectID { get; set; }
		public string address1 { get; set; }

		public TTAddressModel() { }

		// A missing key throws KeyNotFoundException, as the commands expect.
		public TTAddressModel(JsonData json)
		{
			objectID = Text(json["objectID"]);
			address1 = Text(json["address1"]);
		}

		static string Text(JsonData d) { return d == null ? null : d.ToString(); }

		public TTAddressModel Clone() { return (TTAddressModel)MemberwiseClone(); }

		public override string ToString() { return objectID + ": " + address1; }
	}
}
