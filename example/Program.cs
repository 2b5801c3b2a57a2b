using System;
using System.Collections.Generic;

/// <summary>
/// The start. Steps come from the command line or standard input (for example: lobby, click
/// Button_Shop, back, ingame, touch 3 4, move 3 4 3 5, item 0, frames 30, show); with none it walks
/// through every feature once.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		List<string> words = new List<string>(args);
		if (words.Count == 0 && Console.IsInputRedirected)
		{
			words.AddRange(Console.In.ReadToEnd().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}
		if (words.Count == 0) words.AddRange(BM_Walk.Steps.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		BM_Host.Run(words);
	}
}

/// <summary>One short walk through every feature.</summary>
public static class BM_Walk
{
	public const string Steps =
		"lobby click Button_Menu click Button_MenuClose " +
		"click Button_Option click Button_Achievement click Button_Leaderboard " +
		"click Button_Save click Button_Reward click Button_Load " +
		"click Button_AdFree click Button_Invite click Button_OurSite " +
		"click Button_Help back click Button_SettingClose " +
		"click Item2 click Button_Reward click Button_Shop click Button_ShopClose " +
		"click Button_Switch click Button_Switch " +
		"daily 0 back daily 1 back daily 2 back " +
		"click PVPCard flygem " +
		"ingame show move 0 5 1 5 move 5 1 5 2 move 1 3 1 4 touch 9 2 frames 30 " +
		"item 0 item 0 item 0 touch 1 5 frames 120 item 1 touch 7 3 frames 60 show " +
		"frames 300 change 3 3 22 play 20 show";
}
