// Runs the tutorial modules under it: StartTutorial(name), auto-start modules, per-frame updates of the steps that ask.
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance { get; private set; }

	/// <summary>
	/// Steps that asked for per-frame calls. RegisterUpdate skips duplicates, so each step gets
	/// OnUpdate at most once a frame.
	/// </summary>
	readonly List<AbstractTutorial> updates = new List<AbstractTutorial>();

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		foreach (TutorialModule m in GetComponentsInChildren<TutorialModule>(true))
			if (m.autoStart) m.StartModule(this);
	}

	void Update()
	{
		// Loops over a copy, so a step may call RemoveUpdate or RegisterUpdate from its OnUpdate
		// without the loop throwing for a changed list.
		foreach (AbstractTutorial t in updates.ToArray()) t.OnUpdate();
	}

	public void StartTutorial(string name)
	{
		// Inactive children are included, and every module whose GameObject name matches is
		// started. StartModule itself returns at once for a module that is done or already
		// running.
		foreach (TutorialModule m in GetComponentsInChildren<TutorialModule>(true))
			if (m.name == name) m.StartModule(this);
	}

	public void RegisterUpdate(AbstractTutorial step)
	{
		if (!updates.Contains(step)) updates.Add(step);
	}

	public void RemoveUpdate(AbstractTutorial step)
	{
		updates.Remove(step);
	}
}
