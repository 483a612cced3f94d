// A class of the publisher's SDK: a screen header whose back button (a child "Back") reports clicks.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fentaza.Framework
{
	public class UINavigationHeader : MonoBehaviour
	{
		public event Action OnBackButtonClick;

		void Awake()
		{
			Transform back = transform.Find("Back");
			if (back != null) back.GetComponent<Button>().onClick.AddListener(() => { if (OnBackButtonClick != null) OnBackButtonClick(); });
		}
	}
}
