/*
 * Periodic flier: while idle, a timer counts down from interval, and then Fly picks two different
 * entries from positions and tweens between them at flySpeed. The sprite is shown only during the
 * flight. During each flight it drops dropData once, when the player's x comes within dropOffset
 * of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using DaikonForge.Tween;

public class Noctuar : MonoBehaviour
{
    public GameObject sprite;

		public Vector3[] positions;

		public float flySpeed;

		public DropData dropData;

		private float _timer;
		private bool _isFlying;
		private bool _hasDrop;

		public float interval;

		public float dropOffset = 1;

		private void Awake()
		{
				sprite.SetActive(false);
				_timer = interval;
		}

		private void Update()
		{
				// The timer runs only while idle, so the next interval starts after landing.
				if (!_isFlying)
						_timer -= Time.deltaTime;
				else if (!_hasDrop)
				{
						Vector3 pos = transform.position;
						if (Mathf.Abs(GameController.Instance.player.transform.position.x - pos.x) <= dropOffset)
						{
								DropManager.Instance.GetDrop(dropData, pos);
								_hasDrop = true;
						}
				}

				if (_timer <= 0 && !_isFlying)
				{
						_timer = interval;
						Fly();
				}
		}

		private void Fly(Vector3 pos1, Vector3 pos2)
		{
				// Mirror the sprite when flying toward lower x.
				if (pos1.x > pos2.x)
				{
						sprite.transform.localScale = new Vector3(-1, 1, 1);
				}
				else
				{
						sprite.transform.localScale = Vector3.one;
				}

				float d = (pos1 - pos2).magnitude;

				// Duration comes from distance over speed, e.g. 10 units at flySpeed 5 gives 2
				// seconds.
				float time = d / flySpeed;

				_isFlying = true;
				_hasDrop = false;

				this.TweenPosition().SetStartValue(pos1).SetEndValue(pos2)
				.SetDuration(time).SetAutoCleanup(true)
				.OnStarted((a) => { sprite.SetActive(true); })
				.OnCompleted((a) => { sprite.SetActive(false); _isFlying = false; })
				.Play();
		}

		private void Fly()
		{
				List<Vector3> positionsList = new List<Vector3>(positions);

				// Integer Random.Range excludes its max, so with 4 positions it yields 0..39 and
				// the modulo maps that to 0..3.
				int index = Random.Range(0, positionsList.Count * 10) % positionsList.Count;

				Vector3 pos1 = positionsList[index];

				// Removing the first pick keeps the end point from reusing the same entry.
				positionsList.RemoveAt(index);

				index = Random.Range(0, positionsList.Count * 10) % positionsList.Count;

				Vector3 pos2 = positionsList[index];

				Fly(pos1, pos2);
		}
}
