/*
 * Runs a countdown round of duration seconds that ends in a win, whether the timer runs out or the
 * player dies.
 */
using UnityEngine;
using System.Text;

public class TimedAttackMode : BasicGame {
	public float duration;
	private float _timer;
	
	#region implemented abstract members of BasicGame
	public override float completionRatio {
		get {
			// This is the remaining fraction, falling from 1 toward 0.
			return _timer/duration;
		}
	}

	private StringBuilder sb = new StringBuilder();
	public override string completionString {
		get {
            sb.Length = 0;
            // For example, 125.7 seconds left shows "2m 5s".
            sb.Append((int)(_timer / 60)).Append("m ").Append((int)(_timer % 60)).Append("s");
			return sb.ToString();
		}
	}
	#endregion

	protected override void OnRun ()
	{
		if(_timer > 0){
			_timer -= Time.deltaTime;
		}else if(!isWin){
			Win ();
		}
	}

	protected override void OnDead(){
		Win();
	}

	protected override void OnPlayerDeath(){
		PlayerBehavior pc = player.GetComponent<PlayerBehavior>();
		pc.OnPlayerDeath -= OnPlayerDeath;
		
		UninstallControl();
		UninstallRecorder();

		ComboManager.Instance.ClearCombo();
		BasicZombieSpawner.Instance.StopSpawn();
		Audio2D.Instance.PauseBGM();
		
		// The throw matches DummyGame's death handling, but here the round is won instead of lost.
		pc.motion.Throw(new Vector2(Random.Range(-40f, 40f), 40f));

        Win();
	}

    protected override void OnStartGame ()
	{
		_timer = duration;
		BasicZombieSpawner.Instance.Reset();
		BasicZombieSpawner.Instance.StartSpawn();
	}
}
