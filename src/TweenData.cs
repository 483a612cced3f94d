// Settings of one eased value: from start to end over duration.
using System;
using DaikonForge.Tween;

[Serializable]
public class TweenData
{
	public EasingType type;
	public float start;
	public float end;
	public float duration;
}
