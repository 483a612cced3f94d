/*
 * Plain data holder naming a menu group, a menu, a scene, an app state and a coroutine-producing
 * callback.
 */
using System;
using System.Collections;

public class MenuState
{
	public MenuGroup menuGroup;
	public string menuName;
	public string sceneName;
	public ApplicationController.AppState appState;
	public Func<IEnumerator> callback;
}
