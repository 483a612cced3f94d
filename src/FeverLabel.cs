// Kill counter shown in the HUD during the fever fall.
using UnityEngine;

public class FeverLabel : MonoBehaviour
{
	public GameObject killPanel;
	public UILabel killLabel;

	/// <summary>
	/// The state is static, so calls made while no label exists are kept and shown when one wakes
	/// and is enabled.
	/// </summary>
	static FeverLabel instance;
	static bool shown;
	static int kills;

	public static void ShowKill()
	{
		shown = true;
		Refresh();
	}

	public static void HideKill()
	{
		shown = false;
		Refresh();
	}

	public static void UpdateKill(int killCount)
	{
		kills = killCount;
		Refresh();
	}

	static void Refresh()
	{
		if (instance == null) return;
		instance.killPanel.SetActive(shown);
		instance.killLabel.text = kills.ToString();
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
		// A newer label that has already taken the slot is left in place.
		if (instance == this) instance = null;
	}
}
