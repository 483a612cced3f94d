/*
 * Keeps a top bar in step with game state: title, selected character icon, player level and
 * experience, coin and gem balances and three blessing counts. Coin and gem labels are filled in
 * Start and then refreshed through the IAP service's change events, which Start subscribes to and
 * OnDestroy unsubscribes from. Everything else is polled each Update. Awake stores the latest
 * panel in the static Instance.
 */
using UnityEngine;
using Fentaza.Framework;

public class TopPanel : BaseMenu {
	public static TopPanel Instance { get; private set; }

	private void Awake() {
		Instance = this;
	}

	void Start() {
		if (coinLabel != null) {
			// "#,0" prints whole numbers with group separators, e.g. 1234567 as 1,234,567 in a
			// culture using commas.
			coinLabel.text = Store.coin.ToString("#,0");
		}

		if (gemLabel != null) {
			gemLabel.text = Store.gem.ToString("#,0");
		}

		((SoomlaService)FentazaSDK.Instance.iapService).onCoinChanged += OnCoinChanged;
		((SoomlaService)FentazaSDK.Instance.iapService).onGemChanged += OnGemChanged;
	}

	public override int depth {
		set { }
		get { return -1; }
	}

	private static string _title;
	public static string title { 
		get { return _title; } 
		set { _title = value; }
	}

	public UILabel titleLabel;
	public UI2DSprite charIcon;
	public UI2DSprite trinketIcon;
	public UILabel playerLevel;
	public UISlider playerXP;
	public UILabel playerXPLabel;
	public UILabel coinLabel;
	public UILabel gemLabel;

	public UILabel zeusLabel;
	public UILabel poseidonLabel;
	public UILabel hadesLabel;

	Sprite prevSprite;
	Sprite prevTrinket;

	void Update() {
		if (titleLabel != null && titleLabel.text != title) {
			titleLabel.text = title;
		}
		if (charIcon != null) {
			PlayerCharacter selectedCharacter = CharacterManager.selectedCharacter;
			// The icon is reassigned and resized only when the selected character's icon changes,
			// so MakePixelPerfect does not run every frame.
			if (prevSprite == null || prevSprite != selectedCharacter.icon) {
				charIcon.sprite2D = selectedCharacter.icon;
				charIcon.MakePixelPerfect();
			}
			prevSprite = selectedCharacter.icon;
		}
		if (playerLevel != null) {
			// The stored level is zero-based, so 0 displays as 1.
			playerLevel.text = (CharacterManager.GetLevel() + 1).ToString();
		}
		if (playerXP != null) {
			// Float division gives the slider's fill fraction, e.g. 30 of 120 experience yields
			// 0.25.
			playerXP.value = (float)CharacterManager.GetExp() / (float)CharacterManager.GetReqExp();
		}
		if (playerXPLabel != null) {
			playerXPLabel.text = CharacterManager.GetExp().ToString() + "/" + CharacterManager.GetReqExp().ToString();
		}
		if (zeusLabel != null) {
			zeusLabel.text = BlessingManager.Instance.zeusCount.ToString();
		}
		if (poseidonLabel != null) {
			poseidonLabel.text = BlessingManager.Instance.poseidonCount.ToString();
		}
		if (hadesLabel != null) {
			hadesLabel.text = BlessingManager.Instance.hadesCount.ToString();
		}
	}

	void OnDestroy() {
		((SoomlaService)FentazaSDK.Instance.iapService).onCoinChanged -= OnCoinChanged;
		((SoomlaService)FentazaSDK.Instance.iapService).onGemChanged -= OnGemChanged;
	}

	/// <summary>
	/// Both handlers ignore the passed balance and difference and reread Store.
	/// </summary>
	void OnCoinChanged(int balance, int diff) {
		if (coinLabel) {
			coinLabel.text = Store.coin.ToString("#,0");
		}
	}

	void OnGemChanged(int balance, int diff) {
		if (gemLabel) {
			gemLabel.text = Store.gem.ToString("#,0");
		}
	}

	public void OpenGemShop() {
		UIController.Instance.OpenShop (false, false, false, null);
	}
}
