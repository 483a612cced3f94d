// Coin pickups (drops, fever coin rain): each coin picked up adds `value` coins to the run's record.
using UnityEngine;

public class CoinParticle : PickUpParticle
{
	public int value = 1;

	protected override void OnPickUp(GameObject o)
	{
		RecordMonitor.AddCoin(value);
	}
}
