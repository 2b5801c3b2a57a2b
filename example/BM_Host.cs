/*
 * Loads a scene into Host with a fixed random seed, delivers clicks and the back key, steps frames
 * and describes the active scene afterwards. Run reads a flat word list, takes as many values per
 * step as s_dicArgs says, and prints each step with the result Step returns. Load must come before
 * other steps, since it resets Host and sets its scene builder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part: builds the scenes SceneManager asks for, delivers clicks, touches and the back
/// key, steps frames, and says what happened after each step.
/// </summary>
public static class BM_Host
{
	public static void Load(string scene)
	{
		Host.Reset();
		// A fixed seed makes each load give the same random cookies, so repeated runs print the
		// same lines.
		UnityEngine.Random.InitState(1);
		Host.SceneBuilder = Build;
		Build(scene);
		Host.Frames(1);
	}

	static void Build(string scene)
	{
		// Any name other than "0_Lobby" builds the in-game scene.
		if (scene == "0_Lobby") BM_LobbyScene.Build();
		else BM_InGameScene.Build();
	}

	/// <summary>What NGUI does for a click: press, release, click; then the frames its
	/// coroutines take.</summary>
	public static void Click(string name)
	{
		GameObject go = Host.Find(name);
		if (go == null) throw new ArgumentException("no object named " + name);
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
		// Waits at most 600 frames while the object still exists and Host reports it busy; a
		// destroyed object ends the wait early.
		for (int i = 0; i < 600 && go && Host.IsBusy(go); i++) Host.Frames(1);
		Host.Frames(1);
	}

	public static void Back()
	{
		Host.PressKey(KeyCode.Escape);
		Host.Frames(30);
	}

	public static string Describe()
	{
		return Host.ActiveScene == "0_Lobby" ? BM_LobbyScene.Describe() : BM_InGameScene.Describe();
	}

	/// <summary>
	/// How many values follow each step word; for example "move 3 4 3 5" takes four.
	/// </summary>
	static readonly Dictionary<string, int> s_dicArgs = new Dictionary<string, int> {
		{ "lobby", 0 }, { "ingame", 0 }, { "click", 1 }, { "back", 0 }, { "frames", 1 }, { "show", 0 },
		{ "daily", 1 }, { "flygem", 0 }, { "touch", 2 }, { "move", 4 }, { "item", 1 }, { "play", 1 }, { "change", 3 },
	};

	/// <summary>Runs the steps in the words given, printing one line per step.</summary>
	public static void Run(IList<string> words)
	{
		for (int i = 0; i < words.Count; )
		{
			string cmd = words[i++];
			int n;
			// An unknown word or too few values left prints an error and resumes at the next word,
			// so each leftover value prints its own error line too.
			if (!s_dicArgs.TryGetValue(cmd, out n) || i + n > words.Count)
			{
				Console.WriteLine("? unknown step or missing values: " + cmd);
				continue;
			}
			string[] a = new string[n];
			for (int k = 0; k < n; k++) a[k] = words[i++];
			Console.WriteLine("> " + cmd + " " + string.Join(" ", a));
			Console.WriteLine("  " + Step(cmd, a));
		}
	}

	static string Step(string cmd, string[] a)
	{
		switch (cmd)
		{
			case "lobby": Load("0_Lobby"); break;
			case "ingame": Load("0_InGame"); BM_InGameScene.Settle(); break;
			case "click": Click(a[0]); break;
			case "back": Back(); break;
			case "frames": Host.Frames(int.Parse(a[0])); break;
			case "show": return BM_InGameScene.Show();
			case "daily":
				GameObject go = Host.Find("Popup_DayReward");
				go.GetComponent<UI_DayReward>().m_ItemType = int.Parse(a[0]);
				go.SetActive(true);
				Host.Frames(30);
				return Describe() + " reward=" + go.transform.Find("Label_Count").GetComponent<UILabel>().text;
			case "flygem":
				BM_LobbyScene.FlyGem(new Vector3(100f, 200f, 0f), 7);
				Host.Frames(30);
				return "gem wrapper left: " + (Host.Find("GemWrapper") != null);
			// Other steps (touch, move, item, play, change) go to the in-game scene with values
			// parsed as ints; a non-number throws FormatException.
			default: return BM_InGameScene.Step(cmd, Array.ConvertAll(a, int.Parse));
		}
		// Steps that break out of the switch report the scene's description.
		return Describe();
	}
}
