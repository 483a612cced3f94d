// Base of every menu and dialog: Enter with arguments, a load routine, close listeners and the back button.
using System;
using System.Collections;
using UnityEngine;

public class BaseMenu : MonoBehaviour, IBackButtonResponder
{
	Action onClose;

	public GameObject responderObject { get { return gameObject; } }
	public virtual int depth { get; set; }

	// Overrides read their arguments, then call Enter(callback), which binds here and not to themselves.
	public virtual void Enter(Action callback = null, params object[] o)
	{
		Enter(callback);
	}

	public void Enter(Action callback)
	{
		AddListener(callback);
		gameObject.SetActive(true);
		StartCoroutine(LoadMenu());
	}

	protected virtual IEnumerator LoadMenu()
	{
		yield break;
	}

	protected virtual void OnDisable()
	{
	}

	public virtual void AddListener(Action callback)
	{
		onClose += callback;
	}

	public virtual void RespondToBackButton()
	{
		Close();
	}

	// Menus of a menu group are only hidden; dialogs are destroyed.
	public virtual void Close()
	{
		Action callback = onClose;
		onClose = null;
		if (callback != null) callback();
		if (GetComponent<MenuGroupMember>()) gameObject.SetActive(false);
		else Destroy(gameObject);
	}
}
