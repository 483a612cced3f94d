/// <summary>
/// Three kinds of character: Player, Zombie and Boss.
/// </summary>
public enum CharacterType {
	Player,
	Zombie,
	Boss
}
