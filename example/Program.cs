using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays Unity's part: opens the active profile's level as Unity would open its scene, then reads
/// lines of "frames [input ...]" (Horizontal=-1, Vertical=1, Action, or a key such as Escape or L),
/// holds that input for that many frames and prints where the game stands.
/// </summary>
public static class Example
{
	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel(Profiles.getActive().getCurrentLevelname());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			for (int i = 1; i < words.Length; i++)
			{
				string[] axis = words[i].Split('=');
				if (axis.Length == 2) Host.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
				else if (words[i] == "Action") Host.SetButton("Action", true);
				else Host.SetKey(Enum.Parse<KeyCode>(words[i]), true);
			}
			Host.Step(int.Parse(words[0]));
			Host.ClearInput();
			Console.WriteLine(Status());
		}
	}

	private static string Status()
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("Game");
		Game game = gameObject == null ? null : gameObject.GetComponent<Game>();
		string playing = game != null && game.currentLevel != null ? game.currentLevel.name : Host.loadedScene;
		string player = game != null && game.player != null ? game.player.transform.position.ToString() : "-";
		PlayerProfile profile = Profiles.getActive();
		return string.Format("frame {0} | {1} | player {2} | level {3} {4} | deaths {5} | time {6}", Host.frameCount, playing, player,
			profile.getCurrentLevel(), profile.getCurrentLevelname(), profile.getDeaths(), profile.getPlayTimeString());
	}
}
