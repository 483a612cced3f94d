// A step of a TutorialModule; OnEnd moves the module to its next step.
using UnityEngine;

public abstract class AbstractTutorial : MonoBehaviour
{
	public TutorialManager controller { get; set; }
	public TutorialModule module { get; set; }

	public virtual void OnStart()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnEnd()
	{
		module.Next();
	}
}
