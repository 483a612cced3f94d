// A class of the publisher's SDK: a toolbar whose child buttons report their name when clicked.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fentaza.Framework
{
	public class UIToolbar : MonoBehaviour
	{
		public event Action<string> OnToolbarButtonSelectedName;

		void Awake()
		{
			foreach (Button button in GetComponentsInChildren<Button>(true))
			{
				string buttonName = button.name;
				button.onClick.AddListener(() => { if (OnToolbarButtonSelectedName != null) OnToolbarButtonSelectedName(buttonName); });
			}
		}
	}
}
