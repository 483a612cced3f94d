/// <summary>
/// Fixed bundle identifier, version string and Android version code.
/// </summary>
public class BundleVersion {
	public static readonly string bundleIdentifier = "com.fentaza.bravewarrior";
	public static readonly string version = "1.0";
	public static readonly int androidVersionCode = 32;
}
