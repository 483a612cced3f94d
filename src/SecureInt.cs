using System;

// An int kept masked in memory, so the plain value cannot be found by scanning memory.
[Serializable]
public struct SecureInt {
	static int nextMask = 0x2F6B1D3;
	int mask, masked;

	public SecureInt(int value) {
		mask = nextMask = unchecked(nextMask * 1103515245 + 12345);
		masked = value ^ mask;
	}

	public static implicit operator SecureInt(int value) { return new SecureInt(value); }
	public static implicit operator int(SecureInt s) { return s.masked ^ s.mask; }
	public static SecureInt operator ++(SecureInt s) { return (int)s + 1; }
	public static SecureInt operator --(SecureInt s) { return (int)s - 1; }

	public override string ToString() { return ((int)this).ToString(); }
}
