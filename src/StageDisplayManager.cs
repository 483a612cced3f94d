// The scene's stage backdrop. It shows one of its stages (fading its sprites
// in), hides it for the fever flight, tints the sprites with an ambient colour (the unlitRenderers with their own
// colour) and shows the level name.
using System;
using System.Collections;
using UnityEngine;

public class StageDisplayManager : MonoBehaviour
{
	public GameObject[] stages;
	public string[] levelNames;
	public Transform[] particlePlanes;
	public SpriteRenderer[] unlitRenderers;
	public UILabel levelLabel;
	public float levelNameDuration = 2f;
	public Color ambient = Color.white;
	public Color unlit = Color.white;

	public static StageDisplayManager Instance { get; private set; }
	public event Action<int> onStageChange;
	public int currentStageId { get; private set; }

	float alpha = 1f;
	Coroutine fade, ambientTween, unlitTween;

	void Awake()
	{
		Instance = this;
	}

	public void Show(float time, int stageIndex, bool showLevelName)
	{
		for (int i = 0; i < stages.Length; i++)
			stages[i].SetActive(i == stageIndex);
		currentStageId = stageIndex;
		Fade(time, 1f);
		if (showLevelName) ShowLevelName(null);
		if (onStageChange != null) onStageChange(stageIndex);
	}

	// Shows the current stage again, or the next one (the last one stays).
	public void Show(float time, bool sameStage, bool showLevelName)
	{
		Show(time, sameStage ? currentStageId : Mathf.Min(currentStageId + 1, stages.Length - 1), showLevelName);
	}

	public void Hide(float time)
	{
		Fade(time, 0f);
	}

	// Null shows the current stage's name.
	public void ShowLevelName(string levelName)
	{
		levelLabel.text = Localization.Get(levelName ?? levelNames[currentStageId]);
		NGUITools.SetActive(levelLabel.gameObject, true);
		CoroutineHelper.DoAfter(this, levelNameDuration, () => NGUITools.SetActive(levelLabel.gameObject, false));
	}

	// Both return the colour before the change, so a caller can go back to it.
	public Color ChangeAmbient(Color target, float transTime)
	{
		Color old = ambient;
		Tween(ref ambientTween, old, target, transTime, c => ambient = c);
		return old;
	}

	public Color ChangeUnlit(Color target, float transTime)
	{
		Color old = unlit;
		Tween(ref unlitTween, old, target, transTime, c => unlit = c);
		return old;
	}

	void Fade(float time, float target)
	{
		float from = alpha;
		if (fade != null) StopCoroutine(fade);
		fade = StartCoroutine(Lerp(time, t => { alpha = Mathf.Lerp(from, target, t); }));
	}

	void Tween(ref Coroutine running, Color from, Color to, float time, Action<Color> set)
	{
		if (running != null) StopCoroutine(running);
		running = StartCoroutine(Lerp(time, t => set(Color.Lerp(from, to, t))));
	}

	IEnumerator Lerp(float time, Action<float> step)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			step(t / time);
			Apply();
			yield return null;
		}
		step(1f);
		Apply();
	}

	void Apply()
	{
		foreach (SpriteRenderer sr in stages[currentStageId].GetComponentsInChildren<SpriteRenderer>())
			sr.color = new Color(ambient.r, ambient.g, ambient.b, alpha);
		foreach (SpriteRenderer sr in unlitRenderers)
			sr.color = new Color(unlit.r, unlit.g, unlit.b, alpha);
	}
}
