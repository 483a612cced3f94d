// The host's part: the boot scene (kept UI root with the ApplicationController) and the menu scenes, from Resources/Boot and Resources/UI.
using UnityEngine;

public static partial class Scenes
{
	public const string Boot = "Boot", Main = "MainScene", Menu = "MenuScene";

	static partial void RegisterBoot()
	{
		SceneBuilder.Register(Boot, BuildBoot);
		SceneBuilder.Register(Main, BuildMain);
		SceneBuilder.Register(Menu, () => Spawn("Boot/MainCamera"));
	}

	// The app starts: the boot scene loads. A new process has no SDK listener of an earlier start (tests boot many times).
	public static void StartApp()
	{
		RegisterAll();
		typeof(Fentaza.Framework.FentazaSDK.InAppPurchase).GetField("onInitComplete", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Application.LoadLevel(Boot);
	}

	public static GameObject Spawn(string path, Transform parent = null)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(path));
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	// UIController keeps its root across scenes, so the boot objects sit under it.
	static void BuildBoot()
	{
		Spawn("Boot/Boot", Spawn("UI/UIController").transform);
	}

	// The main menu's backdrop; the game modes play in it too (T2 adds its parts with AddPlayParts).
	static void BuildMain()
	{
		Spawn("Boot/MainCamera");
		Spawn("Boot/StageDisplay");
		AddPlayParts();
	}

	static partial void AddPlayParts();
}
