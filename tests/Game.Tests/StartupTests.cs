/*
 * Starts the app from the boot scene with Scenes.StartApp and steps frames until the intro story
 * or the main menu appears. The tests check the loading bar, the saved databases, the menu music
 * and whether the intro comes back on a second start. The last test builds a ResourceManager on
 * its own and fills its private resources map by reflection.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The start-up chain of the boot scene's ApplicationController.
public class StartupTests : GameTest
{
	static StoryDialog Intro() { return Object.FindObjectOfType<StoryDialog>(); }

	[Fact]
	public void FreshSaveCopiesBaseDataFillsTheBarAndShowsTheIntro()
	{
		Scenes.StartApp();
		var bar = new List<float>();
		Assert.True(PlayerLoop.RunUntil(() => {
			var app = ApplicationController.Instance;
			// Samples the bar on every frame, guarding against the first frames, when the
			// controller or its bar is not there yet.
			if (app != null && app.initLoadingBar != null) bar.Add(app.initLoadingBar.value);
			return Intro() != null;
		}));
		var a = ApplicationController.Instance;
		Assert.True(File.Exists(Path.Combine(saveDir, "base_data.db")) && File.Exists(Path.Combine(saveDir, "data.db")));
		Assert.NotEmpty(CharacterManager.GetAllCharacters());
		// At the end the bar holds the sum of the three parts to four decimals, and one sample
		// strictly inside the updating part shows that the bar passed through it.
		Assert.Equal(a.connectingPart + a.updatingPart + a.syncPart, a.initLoadingBar.value, 4);
		Assert.Contains(bar, v => v > a.connectingPart && v < a.connectingPart + a.updatingPart);
		Assert.Equal(Localization.Get(a.syncLabel), a.initLoadingLabel.text);
		Assert.Equal("Boot", Application.loadedLevelName);
	}

	[Fact]
	public void ClosedIntroLeadsToTheMainMenuNowAndOnTheNextStart()
	{
		Scenes.StartApp();
		Assert.True(PlayerLoop.RunUntil(() => Intro() != null));
		Assert.False(Audio2D.Instance.GetComponent<AudioSource>().isPlaying);
		Intro().Close();
		Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainScene" && GameObject.Find("MainMenu") != null));
		Assert.True(Audio2D.Instance.GetComponent<AudioSource>().isPlaying);

		// A reset and a second start on the same save must skip the intro and go straight to the
		// MainMenu state.
		PlayerLoop.Reset();
		Scenes.StartApp();
		Assert.True(PlayerLoop.RunUntil(() => Intro() != null || GameObject.Find("MainMenu") != null));
		Assert.Null(Intro());
		Assert.Equal(ApplicationController.AppState.MainMenu, ApplicationController.Instance.state);
	}

	[Fact]
	public void ResourceAssignedInTheInspectorLoadsAsynchronouslyToo()
	{
		var manager = new GameObject("ResourceManager").AddComponent<ResourceManager>();
		var asset = new GameObject("Inspected");
		// The asset exists only in the inspector map, so both forms of LoadAsync must find it
		// there and deliver it within two frames.
		typeof(ResourceManager).GetField("resources", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(manager, new Dictionary<string, Object> { { "Only/Inspector", asset } });
		Object plain = null;
		GameObject typed = null;
		ResourceManager.LoadAsync("Only/Inspector", o => plain = o);
		ResourceManager.LoadAsync<GameObject>("Only/Inspector", o => typed = o);
		PlayerLoop.RunFrames(2);
		Assert.Same(asset, plain);
		Assert.Same(asset, typed);
	}
}
