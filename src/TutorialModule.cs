// One tutorial: its AbstractTutorial steps (in its children, in order) run one after another.
// Done is kept in SecurePrefs by the module's name; started is shared by every copy of the module.
using System.Collections.Generic;
using UnityEngine;

public class TutorialModule : MonoBehaviour
{
	public bool autoStart;

	static readonly HashSet<string> running = new HashSet<string>();

	AbstractTutorial[] steps;
	int current;

	public bool IsDone { get { return (int)SecurePrefs.GetInt(name + "_tutorial", 0) == 1; } }
	public bool isStarted { get { return running.Contains(name); } }

	public void StartModule(TutorialManager controller)
	{
		if (IsDone || isStarted) return;
		running.Add(name);
		steps = GetComponentsInChildren<AbstractTutorial>(true);
		foreach (AbstractTutorial step in steps) {
			step.controller = controller;
			step.module = this;
		}
		current = -1;
		Next();
	}

	public void Next()
	{
		if (steps == null || current >= steps.Length) return;
		if (++current < steps.Length) {
			steps[current].OnStart();
			return;
		}
		running.Remove(name);
		SecurePrefs.SetInt(name + "_tutorial", 1);
		SecurePrefs.Save();
	}
}
