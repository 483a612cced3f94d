/*
 * Turns drop requests into spawned pickups. GetDrop(id) looks the id up in dropTable and spawns
 * that entry if found, then also spawns every non-null entry in genericDrops for the same
 * position. Each drop goes through GetDrop(DropData), which spawns at once or after the pausable
 * delay. Spawn then expands the DropData's random picks into objects.
 */
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class DropManager : BaseBehavior
{
	/// <summary>
	/// Single instance, set by the first Awake; later instances only log an error and never replace
	/// it.
	/// </summary>
	public static DropManager Instance
	{
		get;
		private set;
	}

	public float delay;

	public Dictionary<int, DropData> dropTable;
	public List<DropData> genericDrops;

	public static void ForceDestroy()
	{
		Destroy(Instance);
		Instance = null;
	}

	protected override void Awake()
	{
		base.Awake();

		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debug.LogError("More than one instance of " + GetType());
		}
	}

	void Spawn(DropData dropData, Vector3 position)
	{
		// A pick whose object has a PickUpParticle spawns one particle that plays count items; any
		// other object is spawned count times at the same position.
		foreach (RandomElement r in dropData.GetDrop())
		{
			GameObject drop = r != null ? r.obj : null;

			if (drop != null)
			{
				int count = r.GetCount();

				PickUpParticle particle = drop.GetComponent<PickUpParticle>();

				if (particle)
				{
					PickUpParticle obj = particle.Spawn(position);
					// The particle is given the stage's particle planes before Play, so
					// StageDisplayManager.Instance must exist by then.
					obj.planeRefs = StageDisplayManager.Instance.particlePlanes;

					obj.Play(count);
				}
				else
				{
					for (int j = 0; j < count; j++)
						drop.Spawn(position);
				}
			}
		}
	}

	IEnumerator CoSpawn(DropData dropData, Vector3 position)
	{
		// The wait uses Pausable's timer, so a pause stretches the delay.
		yield return StartCoroutine(Pausable.PausedWaitForSeconds(delay));

		Spawn(dropData, position);
	}

	public void GetDrop(DropData dropData, Vector3 position)
	{
		// A delay of zero or less spawns in the same frame.
		if (delay > 0)
			StartCoroutine(CoSpawn(dropData, position));
		else
			Spawn(dropData, position);
	}

	public void GetDrop(int id, Vector3 position)
	{
		DropData dropData = null;

		// An unknown id spawns nothing from the table, but the generic drops below still spawn.
		if (dropTable.TryGetValue(id, out dropData))
			GetDrop(dropData, position);

		foreach (var r in genericDrops)
		{
			if (r == null)
				continue;

			GetDrop(r, position);
		}
	}

}
