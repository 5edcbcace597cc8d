/*
 * Registers the scene builders, starts the scene named by the first argument (else "Intro"), then
 * turns each line of standard input into one or more frames of the scene manager until the input
 * ends or the app quits. "tap", "click" and "back" each give one frame its input, and "wait" runs
 * frames for a number of seconds. "show" prints one line for each active object: its path, its
 * position and the state of its Text, Image, Button and Menu components.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host, in the engine's place: loads the first scene (Intro, or the one named) and passes a
/// player's commands from standard input, one a line, until the input ends.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Scenes.Register();
		SceneManager.Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		// Quit is checked before reading, so once a command quits the app no further line is read.
		while (!SceneManager.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
	}

	public static void Command(string line) {
		// Repeated spaces give no empty words, and a blank line gives no words at all, so
		// FirstOrDefault yields null and the help line is printed.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			case "tap":
				SceneManager.Frame(new Vector3(Number(words[1]), Number(words[2]), 0));
				break;
			case "click":
				// The click runs inside the frame, after new scripts get Start and before every
				// Update, as a UI click reaches scripts in the engine.
				SceneManager.Frame(click: () => {
					Button button = GameObject.Find(words[1])?.GetComponent<Button>();
					if (button != null && button.interactable) button.onClick.Invoke();
					else Console.WriteLine("No button to click (absent or not interactable): " + words[1]);
				});
				break;
			case "back":
				SceneManager.Frame(back: true);
				break;
			case "wait":
				// Seconds become a whole count of frames: with a frame of 1/32 s, "wait 1" runs 32
				// frames and "wait 0.5" runs 16.
				for (int i = (int)Math.Round(Number(words[1]) / SceneManager.frame); i > 0 && !SceneManager.quit; i--) {
					SceneManager.Frame();
				}
				break;
			case "pause":
				// The following frame lets scripts react to the pause. This command only ever
				// sends true.
				SceneManager.ApplicationPause(true);
				SceneManager.Frame();
				break;
			case "show":
				foreach (GameObject o in SceneManager.Objects().Where(o => o.activeInHierarchy)) {
					Console.WriteLine(Describe(o));
				}
				break;
			default:
				Console.WriteLine("Commands: tap X Y, click PATH, back, wait SECONDS, pause, show");
				break;
		}
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same whatever the machine's locale is.
	/// </summary>
	private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	private static string Describe(GameObject o) {
		string line = "";
		// Each ancestor's name is prepended on the way up, so ButtonPlay under Main under Canvas
		// gives "/Canvas/Main/ButtonPlay".
		for (Transform t = o.transform; t != null; t = t.parent) {
			line = "/" + t.name + line;
		}
		line += " at " + o.transform.position;
		if (o.GetComponent<Text>() is Text text) line += " text \"" + text.text + "\"";
		if (o.GetComponent<Image>() is Image image) line += " sprite " + image.sprite?.name + (image.enabled ? "" : " (disabled)");
		if (o.GetComponent<Button>() is Button button) line += button.interactable ? " button" : " button (not interactable)";
		if (o.GetComponent<Menu>() is Menu menu) line += menu.IsOpen ? " open" : " closed";
		return line;
	}
}
