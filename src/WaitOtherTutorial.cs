/*
 * Polls each update until another tutorial module reports done, then unregisters from updates and
 * ends itself.
 */
using DG.Tweening;
using UnityEngine;

public class WaitOtherTutorial : AbstractTutorial
{
    public TutorialModule moduleToWait;

    public override void OnStart()
    {
        // Registered before the check so the early OnEnd has a registration to remove.
        controller.RegisterUpdate(this);
        // A missing or already finished module ends this step at once.
        if (moduleToWait == null || moduleToWait.IsDone)
        {
            OnEnd();
        }
    }

	public override void OnUpdate()
	{
		if (moduleToWait != null && moduleToWait.IsDone)
        {
            OnEnd();
        }
	}

	public override void OnEnd()
	{
		controller.RemoveUpdate(this);
		base.OnEnd();
	}
}
