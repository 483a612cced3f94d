// Boss health bar of the game HUD: Show(boss) until Hide(); the bar follows the boss's health.
using UnityEngine;

public class BossHP : MonoBehaviour
{
	public GameObject panel;
	public UISlider bar;

	static BossHP instance;
	static Zombie boss;

	public static void Show(Zombie target)
	{
		boss = target;
		if (instance != null) instance.Refresh();
	}

	public static void Hide()
	{
		boss = null;
		if (instance != null) instance.Refresh();
	}

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		Refresh();
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	void Refresh()
	{
		panel.SetActive(boss != null);
		Update();
	}

	void Update()
	{
		if (boss != null) bar.value = boss.target.CurrentHealth / boss.target.MaxHealth;
	}
}
