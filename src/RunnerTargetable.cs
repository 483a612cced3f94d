/*
 * Makes dodging always fail while an attached GroundRiser is buried; otherwise the base rule
 * applies.
 */
using UnityEngine;

public class RunnerTargetable : Targetable {
	private GroundRiser riser;
	
	protected override void Awake ()
	{
		base.Awake();
		riser = this.GetComponent<GroundRiser>();
	}
	
	protected override bool Dodge() {
		if(riser!=null && riser.buried)
			return false;
		
		return base.Dodge();
	}
}
