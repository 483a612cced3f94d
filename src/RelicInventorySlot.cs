/*
 * One owned relic: its inventory id, which relic it is, its star level, and the xp gathered toward
 * the next star. The row constructor unboxes each column as an int.
 */
using System.Collections.Generic;

public class RelicInventorySlot {
	public int inventoryId;
	public int relicId;
	public int star;
	public int xp;
	public RelicInventorySlot()
	{
		
	}
	public RelicInventorySlot(Dictionary<string, object> data)
	{
		inventoryId = (int)data["id"];
		relicId = (int)data["relic_id"];
		star = (int)data["star"];
		xp = (int)data["xp"];
	}
}
