/*
 * A serializable pair linking one zombie id to one skin id.
 */
using System;

[Serializable]
public struct ZombieSkinPair {
	public int zombieId;
	public int skinId;
}
