/*
 * Keeps the text with every char XORed by one mask per instance and unmasks it on each ToString,
 * so equality and hashing compare the plain text; null converts to null both ways.
 */
using System;

// A string kept masked in memory; it converts to and from string and equals the same text.
[Serializable]
public class SecureString {
	static int nextMask = 0x1D2C3B;
	readonly char mask;
	readonly string masked;

	SecureString(string value) {
		nextMask = unchecked(nextMask * 1103515245 + 12345);
		// The mask is ten bits of the advanced seed with the low bit set, so it lies between 1 and
		// 1023 and is never zero.
		mask = (char)(nextMask >> 16 & 0x3FF | 1);
		masked = Mask(value, mask);
	}

	static string Mask(string s, char m) {
		var c = s.ToCharArray();
		for (int i = 0; i < c.Length; i++) c[i] ^= m;
		return new string(c);
	}

	public static implicit operator SecureString(string value) { return value == null ? null : new SecureString(value); }
	public static implicit operator string(SecureString s) { return s == null ? null : s.ToString(); }

	public override string ToString() { return Mask(masked, mask); }
	public override bool Equals(object o) { return (o is string || o is SecureString) && o.ToString() == ToString(); }
	public override int GetHashCode() { return ToString().GetHashCode(); }
}
