using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene at a time: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene through the example's host and runs its commands, keeping what it prints.</summary>
public class Run
{
	readonly StringWriter output = new StringWriter();
	readonly Host host;

	public Run(params string[] scene)
	{
		host = new Host(output);
		Assert.True(host.LoadScene(scene));
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string c in commands) host.Execute(c);
		return output.ToString();
	}

	/// <summary>Clicks the centre of the collider or GUI element at the path.</summary>
	public void Click(string path)
	{
		string[] xy = Do("where " + path).Trim().Split(' ');
		Do("click " + xy[0] + " " + xy[1]);
	}

	/// <summary>What the engine logged while the call ran.</summary>
	public static string Log(System.Action call)
	{
		int from = Debug.lines.Count;
		call();
		return string.Join("\n", Debug.lines.GetRange(from, Debug.lines.Count - from));
	}

	public T Get<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		Assert.NotNull(go);
		return (T)go.GetComponent(typeof(T));
	}

	public static string Sidebar { get { return Get<MapManager>().sidebar.texture is HTMLTexture t ? t.html : null; } }

	static T Get<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
}
