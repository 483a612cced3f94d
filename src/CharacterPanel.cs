// Shows one character: icon, name, level and stamina, read again each frame so refills and regenerated points show; starts on the
// selected character.
using UnityEngine;

public class CharacterPanel : MonoBehaviour
{
	public UI2DSprite icon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel staminaLabel;

	public PlayerCharacter activeChar { get; private set; }

	void OnEnable()
	{
		SetData(activeChar ?? CharacterManager.selectedCharacter);
	}

	void Update()
	{
		SetData(activeChar);
	}

	public void SetData(PlayerCharacter pc)
	{
		activeChar = pc;
		if (icon != null) icon.sprite2D = pc.icon;
		if (nameLabel != null) nameLabel.text = pc.name;
		if (levelLabel != null) levelLabel.text = (pc.GetLevel() + 1).ToString();
		if (staminaLabel != null) staminaLabel.text = pc.GetStamina() + "/" + pc.GetMaxStamina();
	}
}
