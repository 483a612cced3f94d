/*
 * Stores a float's bit pattern XORed with its own mask, and reading XORs it back, so the value
 * returns bit for bit.
 */
using System;

// A float kept masked in memory, like SecureInt.
[Serializable]
public struct SecureFloat {
	static int nextMask = 0x51C9A07;
	int mask, masked;

	public SecureFloat(float value) {
		// Each new value advances the shared seed and keeps it as its mask.
		mask = nextMask = unchecked(nextMask * 1103515245 + 12345);
		masked = BitConverter.SingleToInt32Bits(value) ^ mask;
	}

	public static implicit operator SecureFloat(float value) { return new SecureFloat(value); }
	public static implicit operator float(SecureFloat s) { return BitConverter.Int32BitsToSingle(s.masked ^ s.mask); }

	public override string ToString() { return ((float)this).ToString(); }
}
