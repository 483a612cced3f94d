using System.Linq;
using UnityEngine;
using Xunit;

// The endless game played on through its fevers, and the zombies that rise in it.
public class EndlessPlayTests : PlayTest
{
	[Fact]
	public void ZombiesTakenUpByTheFeverLeaveTheZombieList()
	{
		Endless();
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Count >= 2));
		bool flown = false;
		FeverManager.Instance.onFly += t => flown = true;
		InFrame(() => FeverManager.Instance.InitiateNormalFever());
		Assert.True(PlayerLoop.RunUntil(() => flown));
		Assert.Empty(Zombie.zombies);
	}
}
