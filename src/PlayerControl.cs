// The player's input, added by the ControlScheme in use: keys, and the buttons and JoyPad of the scheme's menu, drive
// Motion, the weapon, the power skill and the Zeus and Poseidon blessings. Each action can be switched off on its own.
using System;
using UnityEngine;

public class PlayerControl : MonoBehaviour {
	public struct PCState {
		public bool isEnabled;
		public bool activeAttack;
		public bool activeMove;
		public bool activeJump;
		public bool activeSkill;
		public bool activeZeus;
		public bool activePoseidon;
	}

	const int LEFT = 0, RIGHT = 1, JUMP = 2, ATTACK = 3, SKILL = 4, ZEUS = 5, POSEIDON = 6;
	// The menu's buttons, found by name anywhere below it ("Skill", "ZeusBtn" and "PoseidonBtn" sit under "Common"), and the
	// keys for the same actions.
	static readonly string[] buttonNames = { "Left", "Right", "Jump", "Attack", "Skill", "ZeusBtn", "PoseidonBtn" };
	static readonly KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Space, KeyCode.X, KeyCode.C, KeyCode.Alpha1, KeyCode.Alpha2 };

	// JoyPad deflections: sideways past JOY_MOVE moves, up past JOY_JUMP jumps.
	const float JOY_MOVE = 0.3f, JOY_JUMP = 0.7f;

	PCState state;
	DefaultBehavior behavior;
	GameObject[] buttons = new GameObject[buttonNames.Length];
	bool[] held = new bool[buttonNames.Length];
	JoyPad joyPad;
	bool moving;
	bool joyUp;

	public BaseMenu gui { get; private set; }

	/// <summary>
	/// Setting a state, or one flag of it, also greys out the menu buttons of the actions switched off.
	/// </summary>
	public PCState pcState { get { return state; } set { state = value; Refresh(); } }
	public bool activeAttack { get { return state.activeAttack; } set { state.activeAttack = value; Refresh(); } }
	public bool activeMove { get { return state.activeMove; } set { state.activeMove = value; Refresh(); } }
	public bool activeJump { get { return state.activeJump; } set { state.activeJump = value; Refresh(); } }
	public bool activeSkill { get { return state.activeSkill; } set { state.activeSkill = value; Refresh(); } }
	public bool activeZeus { get { return state.activeZeus; } set { state.activeZeus = value; Refresh(); } }
	public bool activePoseidon { get { return state.activePoseidon; } set { state.activePoseidon = value; Refresh(); } }

	void Awake() {
		behavior = GetComponent<DefaultBehavior>();
	}

	/// <summary>
	/// gui is null for a scheme without a menu; then only the keys work.
	/// </summary>
	public void Install(BaseMenu gui) {
		this.gui = gui;
		if (gui == null) return;
		foreach (Transform t in gui.GetComponentsInChildren<Transform>(true)) {
			int i = Array.IndexOf(buttonNames, t.name);
			if (i >= 0) {
				buttons[i] = t.gameObject;
				UIEventListener.Get(t.gameObject).onPress += OnButton;
			}
		}
		joyPad = gui.GetComponentInChildren<JoyPad>(true);
		if (joyPad != null) joyPad.AddListener(OnJoyPad);
		Refresh();
	}

	public void UnInstall() {
		foreach (GameObject b in buttons) {
			if (b != null) UIEventListener.Get(b).onPress -= OnButton;
		}
		if (joyPad != null) joyPad.RemoveListener(OnJoyPad);
		Array.Clear(buttons, 0, buttons.Length);
		Array.Clear(held, 0, held.Length);
		joyPad = null;
		gui = null;
		Stop();
	}

	/// <summary>
	/// Removes only this control. Being a member, it is taken before the pool's Recycle extension,
	/// which would put the whole player away.
	/// </summary>
	public void Recycle() {
		Destroy(this);
	}

	public void Enable() {
		state.isEnabled = true;
	}

	/// <summary>
	/// Ignores all input until Enable; a move this control started stops.
	/// </summary>
	public void Disable() {
		state.isEnabled = false;
		Stop();
	}

	void Update() {
		if (!state.isEnabled || behavior.target.IsDead) {
			Stop();
			return;
		}

		for (int i = JUMP; i < keys.Length; i++) {
			if (Input.GetKeyDown(keys[i])) Act(i);
		}
		// A held attack button or key keeps attacking whenever the weapon is ready again.
		if (held[ATTACK] || Input.GetKey(keys[ATTACK])) Act(ATTACK);

		int dir = 0;
		if (held[LEFT] || Input.GetKey(keys[LEFT]) || (joyPad != null && joyPad.x < -JOY_MOVE)) dir--;
		if (held[RIGHT] || Input.GetKey(keys[RIGHT]) || (joyPad != null && joyPad.x > JOY_MOVE)) dir++;
		if (dir != 0 && state.activeMove) {
			behavior.motion.Move(dir < 0 ? Motion.Direction.Left : Motion.Direction.Right);
			moving = true;
		} else {
			Stop();
		}
	}

	void OnButton(GameObject go, bool isDown) {
		int i = Array.IndexOf(buttons, go);
		held[i] = isDown;
		if (isDown && i >= JUMP) Act(i);
	}

	void OnJoyPad(JoyPad pad) {
		// Pushing the stick up jumps once; it has to come down again before the next jump.
		bool up = pad.y > JOY_JUMP;
		if (up && !joyUp) Act(JUMP);
		joyUp = up;
	}

	void Act(int i) {
		if (!state.isEnabled || !IsActive(i) || behavior.target.IsDead) return;
		switch (i) {
		case JUMP: behavior.motion.Jump(); break;
		case ATTACK:
			// The weapon finds its target before the attack starts, as its AutoAttack does (the fireball aims there).
			if (behavior.weapon.CanAttack) behavior.weapon.FindTarget();
			behavior.weapon.Attack();
			break;
		case SKILL: if (behavior.powerSkill != null) behavior.powerSkill.Use(); break;
		case ZEUS: if (BlessingManager.Instance != null) BlessingManager.Instance.UseZeus(); break;
		case POSEIDON: if (BlessingManager.Instance != null) BlessingManager.Instance.UsePoseidon(); break;
		}
	}

	bool IsActive(int i) {
		switch (i) {
		case JUMP: return state.activeJump;
		case ATTACK: return state.activeAttack;
		case SKILL: return state.activeSkill;
		case ZEUS: return state.activeZeus;
		case POSEIDON: return state.activePoseidon;
		default: return state.activeMove;
		}
	}

	void Refresh() {
		for (int i = 0; i < buttons.Length; i++) {
			UIButton b = buttons[i] != null ? buttons[i].GetComponent<UIButton>() : null;
			if (b != null) b.isEnabled = IsActive(i);
		}
	}

	void Stop() {
		if (moving) {
			moving = false;
			behavior.motion.Stand();
		}
	}
}
