// Win or lose dialog: shows the run's record, submits it (score to the leaderboard), then calls onDone after resultDelay (unscaled seconds);
// its home button leaves the game for the main menu.
using System;
using System.Collections;
using UnityEngine;

public class GameOverDialog : MonoBehaviour
{
	public UILabel scoreLabel;
	public UILabel coinLabel;
	public UILabel expLabel;
	public GameObject highScoreMark;
	public float resultDelay = 1f;

	public void ShowResult(Action onDone)
	{
		if (scoreLabel != null) scoreLabel.text = RecordMonitor.score.ToString("#,0");
		if (coinLabel != null) coinLabel.text = RecordMonitor.coinCollected.ToString("#,0");
		if (expLabel != null) expLabel.text = RecordMonitor.expGained.ToString("#,0");
		if (highScoreMark != null) highScoreMark.SetActive(RecordMonitor.isHighScore);
		if (!RecordMonitor.Instance.isSubmitted) {
			GameService.Instance.ReportScore(RecordMonitor.score, RecordMonitor.LEADERBOARD_ID);
			RecordMonitor.Instance.SubmitRecord();
		}
		StartCoroutine(Done(onDone));
	}

	public void Home()
	{
		Destroy(gameObject);
		ApplicationController.Instance.MainMenu();
	}

	IEnumerator Done(Action onDone)
	{
		for (float t = 0; t < resultDelay; t += Time.unscaledDeltaTime) yield return null;
		if (onDone != null) onDone();
	}
}
