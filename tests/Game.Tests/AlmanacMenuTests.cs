using UnityEngine;
using Xunit;

// The almanac: the screen as a player reaches it from the hub, its skins and the claim of their rewards.
public class AlmanacMenuTests : GameTest
{
	[Fact]
	public void KilledZombieShowsUnlockedAndItsRewardIsClaimedOnceFromTheHub()
	{
		ToMainMenu();
		// A walker killed: its skin unlocked and its almanac mission (10 kills) done, seen when the hub shows.
		PlayerDataManager.Instance.UnlockZombie(0);
		MissionManager.Instance.Publish("KillSkin0", 10);
		var hub = ToHub();
		Assert.True(hub.almanacMarker.activeSelf);
		Click(hub, "BtnAlmanac");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Almanac")));
		var menu = GameObject.Find("Almanac").GetComponent<AlmanacMenu>();
		Assert.True(PlayerLoop.RunUntil(() => menu.grid.transform.Find("skin0") != null));
		Assert.Equal(Localization.Get("general.title.Almanac"), TopPanel.title);
		var walker = menu.grid.transform.Find("skin0");
		Assert.False(walker.Find("Locked").gameObject.activeSelf);
		Assert.True(menu.grid.transform.Find("skin2/Locked").gameObject.activeSelf);
		Assert.Equal("Kill 10 of these zombies", walker.Find("Reward/Mission").GetComponent<UILabel>().text);
		var claim = walker.Find("Reward/ClaimBtn").gameObject;
		UICamera.Notify(claim, "OnClick", null);
		UICamera.Notify(claim, "OnClick", null);
		PlayerLoop.RunFrames(10);
		Assert.Equal(5, Store.gem);
		Assert.Equal("Kill 50 of these zombies", menu.grid.transform.Find("skin0/Reward/Mission").GetComponent<UILabel>().text);
		Click(menu, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Assert.False(hub.almanacMarker.activeSelf);
	}
}
