// The start: registers the scenes, loads one and runs it, printing a status line whenever what a viewer sees changes.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// The first argument picks the scene: 0 is the menu and 1 to 4 are the levels
			// registered by Scenes. The second argument is the run length in seconds, read with a
			// dot as the decimal sign. The defaults are scene 0 for 30 seconds.
			int scene = args.Length > 0 ? int.Parse(args[0]) : 0;
			float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30;
			Scenes.Register();
			Host.Start(scene);
			string last = null;
			// Runs 60 fixed frames per simulated second, so 30 seconds gives 1800 frames of 1/60 s
			// each.
			for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
			{
				Host.Frame(1 / 60f);
				string status = Status();
				// Prints only when the status differs from the last printed one, stamped with the
				// clock to two decimals.
				if (status != last) Console.WriteLine("[" + Time.realtimeSinceStartup.ToString("F2", CultureInfo.InvariantCulture) + "s] " + (last = status));
			}
			Application.Quit();
		}

		/// <summary>
		/// Gives null when no object has that name, so callers can leave the part out.
		/// </summary>
		static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

		static string Status()
		{
			var s = new StringBuilder(SceneManager.GetActiveScene().name + " |");
			var game = GameObject.Find("GameUI");
			if (game && game.GetComponent<Canvas>().enabled) s.Append(" GameUI");
			foreach (var screen in Scenes.Screens)
				if (screen && screen.activeSelf) s.Append(' ').Append(screen.name);
			var loading = GameObject.Find("LoadingSlider");
			// The loading slider is shown as a whole number out of 10.
			if (loading) s.Append(" | loading ").Append(Mathf.RoundToInt(loading.GetComponent<Slider>().value)).Append("/10");
			var wave = GameObject.Find("WaveNumberImage");
			if (wave && wave.GetComponent<CanvasGroup>().alpha > 0) s.Append(" | wave ").Append(Text("WaveNumberText"));
			var player = GameObject.Find("Player");
			// Health is rounded up to the next tenth. A fraction of 0.42 gives ceil(4.2) = 5,
			// shown as 50%.
			if (player) s.Append(" | hp ").Append(Mathf.CeilToInt(player.GetComponent<CharacterStats>().getHealth() * 10) * 10).Append('%');
			else s.Append(" | no player");
			s.Append(" | spawners ").Append(GameObject.FindGameObjectsWithTag("Spawner").Length);
			s.Append(" enemies ").Append(GameObject.FindGameObjectsWithTag("Enemy").Length);
			s.Append(" wrecks ").Append(UnityEngine.Object.FindObjectsOfType<DeadBodyLifetime>().Length);
			if (Text("ScoreText") is string score) s.Append(" | score ").Append(score);
			if (Text("GameOverScoreText") is string over) s.Append(" | game over score ").Append(over);
			return s.Append(" | crystals ").Append(Text("CrystalCoutText")).ToString();
		}
	}
}
