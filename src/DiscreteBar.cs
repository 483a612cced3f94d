// Star bar: the first `value` children are shown, the rest hidden.
using UnityEngine;

public class DiscreteBar : MonoBehaviour
{
	int _value;

	public int value {
		get { return _value; }
		set {
			_value = value;
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(i < value);
		}
	}
}
