// The UI hub (boot scene, kept across scenes): menu states and back stack, dialogs, loading views, back button, hub markers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UIController : MonoBehaviour
{
	public static UIController Instance { get; private set; }

	public Camera uiCamera;
	public GameObject inputBlocker;
	public GameObject loadingScreen;
	public GameObject loadingSimple;
	public GameObject messageDialog;
	public GameObject confirmDialog;
	public GameObject gemConfirmDialog;
	public GameObject newsDialog;
	public GameObject questCard;
	public GameObject dailyBonus;
	public GameObject shopDialog;
	public GameObject levelSelectDialog;
	public GameObject newsHub;
	public GameObject optionDialog;
	public GameObject creditsDialog;

	public event Action<bool> onSpinAvailable;
	public event Action<int> onUpgradesAvailable;
	public event Action<int> onAlmanacAvailable;
	public event Action<bool> onStashAvailable;

	public bool isSpinAvailable { get; private set; }
	public int availableUpgrades { get; private set; }
	public int availableAlmanac { get; private set; }
	public bool isStashAvailable { get; private set; }

	public MenuState currentState { get; private set; }
	/// <summary>
	/// The top of the back stack, which Back enters next; null when the stack is empty.
	/// </summary>
	public MenuState previousState { get { return history.Count > 0 ? history[history.Count - 1] : null; } }

	readonly List<MenuState> history = new List<MenuState>();
	readonly Dictionary<string, MenuGroup> groups = new Dictionary<string, MenuGroup>();
	readonly List<IBackButtonResponder> responders = new List<IBackButtonResponder>();
	/// <summary>
	/// Panels hidden by TransOut; the next ShowMenu turns them back on and empties this list.
	/// </summary>
	readonly List<GameObject> transedOut = new List<GameObject>();
	/// <summary>
	/// Loading views, built once per prefab by SetView and reused. An entry whose object was
	/// destroyed is rebuilt the next time it is shown.
	/// </summary>
	readonly Dictionary<GameObject, GameObject> views = new Dictionary<GameObject, GameObject>();
	/// <summary>
	/// This counter only grows, so each registration gets a higher depth than any before it, and
	/// the most recently registered responder takes the back button.
	/// </summary>
	int responderCount;
	/// <summary>
	/// Nesting count of BlockInput calls. While it is above zero, Update ignores the back button.
	/// </summary>
	int blockCount;

	void Awake()
	{
		Instance = this;
		// The root is kept rather than this object, because DontDestroyOnLoad only works on root
		// objects. Groups and dialogs are parented under this transform, so they survive scene
		// loads with it.
		DontDestroyOnLoad(transform.root.gameObject);
	}

	void Update()
	{
		if (blockCount > 0 || !Input.GetKeyDown(KeyCode.Escape)) return;
		// The cast to UnityEngine.Object makes the null test use Unity's overloaded check, so
		// responders whose objects were destroyed are dropped. A plain interface null test would
		// miss them.
		responders.RemoveAll(r => (r as UnityEngine.Object) == null);
		IBackButtonResponder top = null;
		// Picks the responder with the highest depth among those with a depth of zero or more
		// whose object is active. Example: active depths 3 and 7 give 7; if 7 is inactive, 3
		// answers.
		foreach (IBackButtonResponder r in responders)
			if (r.depth >= 0 && r.responderObject.activeInHierarchy && (top == null || r.depth > top.depth)) top = r;
		if (top != null) top.RespondToBackButton();
	}

	public void RegisterResponder(IBackButtonResponder responder)
	{
		// Removing first means a responder that registers again moves to a new, higher depth
		// instead of being listed twice.
		responders.Remove(responder);
		responder.depth = ++responderCount;
		responders.Add(responder);
	}

	public void RemoveResponder(IBackButtonResponder responder)
	{
		responders.Remove(responder);
	}

	#region menu states
	public void GoTo(MenuState state)
	{
		GoTo(state, false, null);
	}

	// Going to a state already in the back stack unwinds the stack to below it.
	public void GoTo(MenuState state, bool reloadScreenshot, object[] parameter)
	{
		// Example: with history [A, B] and current C, going to A finds A at index 0, so the stack
		// becomes empty and C is not pushed. Going to D pushes C, giving [A, B, C]. Going to the
		// current state leaves the stack as it is and only re-enters.
		if (currentState != null && !Same(currentState, state)) {
			int i = history.FindLastIndex(s => Same(s, state));
			if (i >= 0) history.RemoveRange(i, history.Count - i);
			else history.Add(currentState);
		}
		Enter(state, reloadScreenshot, parameter);
	}

	public void Back()
	{
		// With an empty stack, Back does nothing and the current state stays.
		if (history.Count == 0) return;
		MenuState state = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		// The popped state is entered directly and the state being left is not pushed, so repeated
		// Back calls walk down the stack.
		Enter(state, false, null);
	}

	public void ClearStates()
	{
		// Only the back stack is emptied; currentState is kept.
		history.Clear();
	}

	static bool Same(MenuState a, MenuState b)
	{
		// States match by group prefab name, menu name and scene name, not by reference, so
		// separate MenuState objects for the same screen count as one.
		return a.menuGroup.name == b.menuGroup.name && a.menuName == b.menuName && a.sceneName == b.sceneName;
	}

	// The scene is loaded only when it differs; ChangeScene also runs the state's callback once the menu shows.
	void Enter(MenuState state, bool reloadScreenshot, object[] parameter)
	{
		currentState = state;
		ApplicationController.Instance.ChangeState(state.appState);
		bool sceneChange = !Application.loadedLevelName.Equals(state.sceneName);
		// HideGroups(null) excepts no group, so every menu group is turned off before the scene
		// changes.
		if (sceneChange) HideGroups(null);
		if (sceneChange || state.callback != null)
			ApplicationController.Instance.ChangeScene(state.sceneName, () => ShowCo(state, reloadScreenshot, parameter));
		else
			ShowMenu(state, reloadScreenshot, parameter);
	}

	IEnumerator ShowCo(MenuState state, bool reloadScreenshot, object[] parameter)
	{
		ShowMenu(state, reloadScreenshot, parameter);
		// The state's callback coroutine runs after the menu is shown, and ShowCo waits for it to
		// finish.
		if (state.callback != null) yield return StartCoroutine(state.callback());
	}

	void ShowMenu(MenuState state, bool reloadScreenshot, object[] parameter)
	{
		// GoTo or Back may have changed currentState while the scene loaded. A stale state is then
		// dropped, so only the latest menu shows.
		if (state != currentState) return;
		MenuGroup group = GetGroup(state.menuGroup);
		HideGroups(group);
		group.gameObject.SetActive(true);
		// Turns off every other menu in the group, leaving one active menu per group.
		foreach (string key in group.Keys)
			if (key != state.menuName) group[key].SetActive(false);
		GameObject menu = group[state.menuName];
		if (menu != null) menu.SetActive(true);
		// Destroyed panels are skipped.
		foreach (GameObject go in transedOut)
			if (go != null) go.SetActive(true);
		transedOut.Clear();
		// Only on request, every ScreenShotSetter in the group, inactive ones included, gets
		// ApplicationController's screenshot as its UITexture.
		if (reloadScreenshot)
			foreach (ScreenShotSetter s in group.GetComponentsInChildren<ScreenShotSetter>(true))
				s.GetComponent<UITexture>().mainTexture = ApplicationController.Instance.screenShot;
		// Only active BaseMenus are found here, and each one is registered again, which raises its
		// depth above older responders.
		foreach (BaseMenu m in group.GetComponentsInChildren<BaseMenu>())
			RegisterResponder(m);
		// A missing parameter becomes an empty array, so a menu's Enter gets no null args from
		// this path. The close callback is null for menus.
		if (menu != null && menu.GetComponent<BaseMenu>())
			menu.GetComponent<BaseMenu>().Enter(null, parameter ?? new object[0]);
	}

	MenuGroup GetGroup(MenuGroup prefab)
	{
		MenuGroup group;
		// A group that is missing or destroyed is instantiated from the prefab and cached under
		// the prefab's name. The clone is renamed so it drops the "(Clone)" suffix that
		// Instantiate adds.
		if (!groups.TryGetValue(prefab.name, out group) || group == null) {
			group = Attach((GameObject)Instantiate(prefab.gameObject), prefab.gameObject).GetComponent<MenuGroup>();
			group.name = prefab.name;
			groups[prefab.name] = group;
		}
		return group;
	}

	void HideGroups(MenuGroup except)
	{
		// Destroyed groups are skipped.
		foreach (MenuGroup g in groups.Values)
			if (g != null && g != except) g.gameObject.SetActive(false);
	}

	// Hides a panel while leaving its menu; the next menu shown brings it back.
	public void TransOut(GameObject panel)
	{
		panel.SetActive(false);
		transedOut.Add(panel);
	}
	#endregion

	#region dialogs
	public GameObject Show(GameObject prefab, params object[] args)
	{
		return Open(prefab, null, args);
	}

	GameObject Open(GameObject prefab, Action onClose, params object[] args)
	{
		// Every call makes a new instance, and nothing here reuses or tracks it.
		GameObject go = Attach((GameObject)Instantiate(prefab), prefab);
		BaseMenu menu = go.GetComponent<BaseMenu>();
		// Only objects with a BaseMenu are registered for the back button and receive the close
		// callback and args.
		if (menu != null) {
			RegisterResponder(menu);
			menu.Enter(onClose, args);
		}
		return go;
	}

	/// <summary>
	/// Setting parent keeps the clone's world placement. Copying the prefab's local position,
	/// rotation and scale afterwards makes it sit where the prefab would under this controller.
	/// </summary>
	GameObject Attach(GameObject go, GameObject prefab)
	{
		Transform t = go.transform, p = prefab.transform;
		t.parent = transform;
		t.localPosition = p.localPosition;
		t.localRotation = p.localRotation;
		t.localScale = p.localScale;
		return go;
	}

	// Pooled popups (damage numbers, warnings) placed over a world position.
	public GameObject ShowAndNormalize(GameObject template, Vector3 worldPos)
	{
		GameObject go = Attach(template.Spawn(), template);
		go.transform.localPosition = Normalize(go, worldPos);
		return go;
	}

	public Vector3 Normalize(GameObject uiObj, Vector3 worldPos)
	{
		// When uiCamera is not set, the first camera under this object is used.
		Camera ui = uiCamera != null ? uiCamera : GetComponentInChildren<Camera>();
		// The main camera projects the world point to viewport coordinates (0 to 1), and the UI
		// camera casts it back out. Example: a point at the screen centre maps to viewport (0.5,
		// 0.5) and then to the centre of the UI camera's view.
		Vector3 p = ui.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(worldPos));
		// The point is made local to the popup's parent, so uiObj needs a parent; Attach gives it
		// one. The z value is then zeroed.
		p = uiObj.transform.parent.InverseTransformPoint(p);
		p.z = 0;
		return p;
	}

	public void ShowMessage(string title, string msg)
	{
		Show(messageDialog, title, msg);
	}

	public void ShowConfirmation(string title, string msg, Action onYes, Action onNo = null)
	{
		Show(confirmDialog, title, msg, onYes, onNo);
	}

	public void ShowGemConfirmation(string title, string msg, string missing, string gemCost, Action onYes, Action onNo)
	{
		Show(gemConfirmDialog, title, msg, missing, gemCost, onYes, onNo);
	}

	// When the news closes the next one is shown, and the daily rewards after the last.
	public void ShowNews(News news)
	{
		GameObject prefab = news.detailDialog;
		// A news item's own detailDialog prefab, when set, is used instead of the shared
		// newsDialog.
		Open(prefab != null ? prefab : newsDialog, ApplicationController.Instance.ShowNews, news.title, news.message, news);
	}

	public GameObject ShowQuestCard(EventQuest quest)
	{
		return Show(questCard, quest);
	}

	public void ShowDailyBonus(int day)
	{
		// The "<value>" placeholder in the localized text is replaced by the day number, so day 3
		// inserts "3".
		Show(dailyBonus, Localization.Get("dialog.message.DailyBonus").Replace("<value>", day.ToString()));
	}

	public GameObject OpenShop(bool pauseBackground, bool openChestTab = false, bool openBundleTab = false, string source = null)
	{
		return Show(shopDialog, pauseBackground, openChestTab, openBundleTab, source);
	}

	public void OpenLevelSelect() { Show(levelSelectDialog); }
	public void ShowNewsHub() { Show(newsHub); }
	public void ShowOption() { Show(optionDialog); }
	public void ShowCredits() { Show(creditsDialog); }

	public void ShowLoading() { SetView(loadingScreen, true); }
	public void HideLoading() { SetView(loadingScreen, false); }
	public void ShowLoadingSimple() { SetView(loadingSimple, true); }
	public void HideLoadingSimple() { SetView(loadingSimple, false); }

	void SetView(GameObject prefab, bool show)
	{
		GameObject view;
		// A view is built only when it must be shown. Example: HideLoading before any ShowLoading
		// returns without making anything.
		if (!views.TryGetValue(prefab, out view) || view == null) {
			if (!show) return;
			views[prefab] = view = Attach((GameObject)Instantiate(prefab), prefab);
		}
		view.SetActive(show);
	}

	public void BlockInput()
	{
		// Only the first of nested calls turns the blocker on, so two BlockInput calls need two
		// UnblockInput calls.
		if (++blockCount == 1 && inputBlocker != null) inputBlocker.SetActive(true);
	}

	public void UnblockInput()
	{
		// Unblocks at a count of zero are ignored, so the count never goes below zero.
		if (blockCount > 0 && --blockCount == 0 && inputBlocker != null) inputBlocker.SetActive(false);
	}
	#endregion

	#region hub markers
	public void CheckAll()
	{
		CheckAvailableSpin();
		CheckAvailableStash();
		int upgrades = 0;
		// Counts characters not yet bought whose promo price is at most the current gem balance.
		foreach (PlayerCharacter pc in CharacterManager.GetAllCharacters())
			if (!pc.boughtStatus && pc.GetPromoPrice() <= Store.gem) upgrades++;
		availableUpgrades = upgrades;
		if (onUpgradesAvailable != null) onUpgradesAvailable(upgrades);
		int almanac = 0;
		foreach (AlmanacReward ar in ZombieManager.GetAlmanacRewards())
			if (ar.unlockStatus && ar.notYetClaimed) almanac++;
		availableAlmanac = almanac;
		if (onAlmanacAvailable != null) onAlmanacAvailable(almanac);
	}

	public void CheckAvailableSpin()
	{
		// False when no BlessingManager exists.
		isSpinAvailable = BlessingManager.Instance != null && BlessingManager.Instance.isAbleToRoll;
		if (onSpinAvailable != null) onSpinAvailable(isSpinAvailable);
	}

	public void CheckAvailableStash()
	{
		// True when the store balance of any relic chest is above zero.
		isStashAvailable = RelicManager.chests.Exists(c => Store.GetBalance(c.storeId) > 0);
		if (onStashAvailable != null) onStashAvailable(isStashAvailable);
	}
	#endregion
}
