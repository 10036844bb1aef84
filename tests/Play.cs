using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the program as a user does: the host's scenes and its typed commands.
/// </summary>
static class Play
{
	/// <summary>
	/// A first run: no saved preferences but those that prepare sets, the host's scenes, the given
	/// scene loaded.
	/// </summary>
	public static void Start(string scene = "Title", System.Action prepare = null)
	{
		PlayerPrefs.DeleteAll();
		prepare?.Invoke();
		Host.Start();
		if (scene != "Title") Engine.Boot(scene);
		Host.Execute("wait 0");
	}

	public static List<string> Do(params string[] commands)
	{
		List<string> printed = commands.SelectMany(Host.Execute).ToList();
		Assert.Empty(Engine.Exceptions);
		return printed;
	}

	public static IEnumerable<TextMesh> Texts
	{
		get { return All<TextMesh>(); }
	}

	public static IEnumerable<T> All<T>() where T : Component
	{
		return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null);
	}

	public static GameObject Find(string name)
	{
		return Engine.Objects.First(o => o.name == name);
	}
}
