using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host's scenes and commands, capturing what it prints. Each test is a
/// new run of the app, with its preferences in a file of its own.
/// </summary>
public abstract class GameTest : IDisposable {
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();
	private static readonly (FieldInfo field, object value)[] startValues =
		new[] { typeof(GlobalVariables), typeof(Rate), typeof(SoundManager), typeof(AdsManager) }
			.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public))
			.Select(field => (field, field.GetValue(null))).ToArray();

	protected GameTest() {
		Console.SetOut(output);
		PlayerPrefs.path = Path.GetTempFileName();
		Scenes.Register();
		NewRun();
	}

	public void Dispose() {
		Console.SetOut(console);
		File.Delete(PlayerPrefs.path);
	}

	/// <summary>The scripts' static state starts over, as when the app runs again; stored preferences stay.</summary>
	protected static void NewRun() {
		foreach (var (field, value) in startValues) field.SetValue(null, value);
	}

	protected static void Start(string scene) => SceneManager.Start(scene);

	protected static void Run(params string[] commands) {
		foreach (string command in commands) Program.Command(command);
	}

	/// <summary>The lines printed since the last call.</summary>
	protected string Printed() {
		string printed = output.ToString();
		output.GetStringBuilder().Clear();
		return printed;
	}

	protected static GameObject Find(string path) => GameObject.Find(path);
	protected static MenuManager Menus => Find("Canvas").GetComponent<MenuManager>();
	protected static bool IsOpen(string path) => Find(path)?.GetComponent<Menu>().IsOpen == true;

	/// <summary>A round in the Gameplay scene, reached from MainScene's buttons.</summary>
	protected static void Round(int room, string mode) {
		Start("MainScene");
		Run("click ButtonRoom" + room, "click ButtonPlay", "click Button" + mode, "wait 1.1");
		Assert.Equal("Gameplay", Application.loadedLevelName);
	}

	protected static LevelManager Level => Find("LevelManager").GetComponent<LevelManager>();
	protected static Transform Item(int index) => Find("HiddenObjects").transform.GetChild(index);
	protected static string TimeText => Find("TextTime").GetComponent<Text>().text;

	/// <summary>The items to find, in list order.</summary>
	protected static int[] Listed() {
		Transform content = Find("ItemsToFind/Viewport/Content").transform;
		return Enumerable.Range(0, content.childCount).Select(i => int.Parse(content.GetChild(i).name)).ToArray();
	}

	protected static void TapItem(int index) {
		Vector3 point = Item(index).position;
		Run(FormattableString.Invariant($"tap {point.x} {point.y}"));
	}

	protected static void WaitForTime(string text) {
		for (int i = 0; i < 1000 && TimeText != text; i++) Run("wait 0.25");
		Assert.Equal(text, TimeText);
	}
}
