/*
 * Grants the starter pack contents once per install, guarded by a SecurePrefs flag. For each pack
 * the player holds, relic entries are added once per pack and other items are given multiplied by
 * the stock, plus one chest from RelicManager.chests[0]. The flag is set even when no pack is
 * held, so the check runs only once.
 */
using UnityEngine;

public static class BugFixer {
	private const string STARTERPACK_GIVEN = "starterpack_given";
	
	private static void GiveStarterPackContent() {
		if (SecurePrefs.GetInt(STARTERPACK_GIVEN, 0) == 0) {
			var starterBundle = Store.GetBundle(6);
			var starterStock = Store.GetBalance(starterBundle.storeId);
			ImageLoader.ClearCache(starterBundle.icon);
			
			if (starterStock > 0) {
				// Bundle entries are looked up by the bundle's value.
				var result = SQLite.ExecuteQuery("SELECT * FROM bundle_content WHERE bundle_id = ?", true, (int) starterBundle.value);
				
				foreach (var starterContent in result) {
					var starterStoreID = (string) starterContent["store_id"];
					var starterAmount = (int) starterContent["amount"];
					
					if (starterStoreID.Contains("relic_")) {
						// With 2 packs held, each relic entry is added twice.
						for (var i = 0; i < starterStock; i++) {
							RelicManager.Add(RelicManager.GetRelicByStoreId(starterStoreID), starterAmount);
						}
					}
					else {
						// Amount 3 with 2 packs held gives 6.
						Store.Give(starterStoreID, starterAmount * starterStock);
					}
				}
				
				Store.Give(RelicManager.chests[0].storeId);
				UIController.Instance.CheckAvailableStash();
				
				UIController.Instance.ShowMessage("Starter Packs Restored", "Sorry for the inconvenience.\nYour purchase has been restored plus bonus:\n1 Normal Chest");
			}
			
			SecurePrefs.SetInt(STARTERPACK_GIVEN, 1);
		}
	}
	
	public static void Fix() {
		GiveStarterPackContent();
	}
}
