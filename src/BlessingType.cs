// The blessings; each name is the store id of its tokens.
public enum BlessingType {
	blessing_zeus,
	blessing_poseidon,
	blessing_hades
}
