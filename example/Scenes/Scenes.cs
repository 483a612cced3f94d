// The host's part: the objects each scene holds, created in code from the Resources/ assets (engine scenes are not written).
public static partial class Scenes
{
	public static void RegisterAll()
	{
		RegisterBoot();
		RegisterGame();
	}

	static partial void RegisterBoot();
	static partial void RegisterGame();
}
