using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part of the program: starts the title and carries out typed commands, one a line.
/// </summary>
public static class Host
{
	public static void Start()
	{
		Scenes.Register();
		Engine.Boot("Title");
		Engine.Frame();
	}

	/// <summary>
	/// Carries out one command and returns what it printed: the scenes, sounds and pages of its
	/// frames, then the screen or a word on the command.
	/// </summary>
	public static List<string> Execute(string line)
	{
		var printed = new List<string>();
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		bool numbersOk = !numbers.Any(float.IsNaN);
		string command = words.Length == 0 ? "" : words[0];
		if (command == "click" && numbersOk && numbers.Length == 2)
		{
			Vector2 at = new Vector2(numbers[0], numbers[1]);
			Engine.MouseDown(at);
			Engine.Frame();
			Engine.MouseUp(at);
			Engine.Frame();
		}
		else if (command == "drag" && numbersOk && numbers.Length == 4)
		{
			Vector2 to = new Vector2(numbers[2], numbers[3]);
			Engine.MouseDown(new Vector2(numbers[0], numbers[1]));
			Engine.Frame();
			Engine.MouseMove(to);
			Engine.Frame();
			Engine.MouseUp(to);
			Engine.Frame();
		}
		else if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key) && key != KeyCode.None)
		{
			Engine.KeyDown(key);
			Engine.Frame();
		}
		else if (command == "wait" && numbersOk && numbers.Length == 1 && numbers[0] >= 0)
		{
			Engine.Run(numbers[0]);
		}
		else if (command == "show" && words.Length == 1)
		{
			printed.AddRange(Screen());
		}
		else if (command == "quit" && words.Length == 1)
		{
			PlayerPrefs.Save();
		}
		else
		{
			printed.Add("unknown command: " + line.Trim() + " (click X Y, drag X1 Y1 X2 Y2, key K, wait S, show, quit)");
		}
		printed.InsertRange(0, Engine.Output);
		Engine.Output.Clear();
		return printed;
	}

	/// <summary>
	/// The text of every live TextMesh, a line a row (same rounded y), top to bottom, left to right.
	/// </summary>
	public static IEnumerable<string> Screen()
	{
		var texts = Engine.Objects.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null && t.text.Length > 0);
		foreach (var row in texts.GroupBy(t => Math.Round(t.transform.position.y, MidpointRounding.AwayFromZero)).OrderByDescending(g => g.Key))
		{
			yield return string.Format(CultureInfo.InvariantCulture, "{0,3}: ", row.Key) + string.Join("  ", row.OrderBy(t => t.transform.position.x).Select(t =>
				string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##})", t.text.Replace('\n', ' '), t.transform.position.x, t.transform.position.y)));
		}
	}
}
