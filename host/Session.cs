// The host's commands (DESIGN.md): the player's input as typed lines, and what the host shows back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Session
{
	public const string FirstScene = "Permission";

	/// <summary>Registers every scene and prefab of the host, loads the first scene and plays its first frame.</summary>
	public static Session Start()
	{
		foreach (MethodInfo m in typeof(Session).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
		{
			foreach (SceneAttribute a in m.GetCustomAttributes<SceneAttribute>())
				Engine.RegisterScene(a.Name, () => m.Invoke(null, null));
			foreach (PrefabAttribute a in m.GetCustomAttributes<PrefabAttribute>())
				Engine.RegisterPrefab(a.Path, () => (GameObject)m.Invoke(null, null));
		}
		Application.LoadLevel(FirstScene);
		Engine.Step();
		return new Session();
	}

	public string Do(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return "";
		// tap and show take the rest of the line as the PATH, drag the words before its two numbers.
		string rest = line.Trim().Substring(w[0].Length).Trim();
		string path = w[0] == "tap" ? rest : w[0] == "drag" ? string.Join(" ", w.Skip(1).Take(w.Length - 3)) : w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "tap":
			case "drag":
			case "message":
				GameObject go = Find(path);
				if (go == null)
					return "no active object at " + path + "\n";
				if (w[0] == "tap")
					Engine.Tap(go);
				else if (w[0] == "drag")
					Engine.Drag(go, new Vector2(F(w[w.Length - 2]), F(w[w.Length - 1])));
				else
					go.GetComponent<UniWebView>().ReceiveMessage(string.Join(" ", w.Skip(2)));
				break;
			case "mouse":
				Vector3 p = new Vector3(F(w[2]), F(w[3]), 0);
				if (w[1] == "down") InputState.MouseDown(p);
				else if (w[1] == "up") InputState.MouseUp(p);
				else InputState.MouseMove(p);
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				// A shown web view takes the back key itself (Android's key code 4), as on the device.
				UniWebView view = key == KeyCode.Escape ? Object.FindObjectsOfType(typeof(UniWebView)).Cast<UniWebView>().FirstOrDefault(v => v.shown) : null;
				if (view != null) view.ReceiveKeyCode(4);
				else InputState.KeyDown(key);
				break;
			case "wait":
				Engine.Run(F(w[1]));
				return "";
			case "pause":
			case "resume":
				Engine.Pause(w[0] == "pause");
				break;
			case "show":
				return Show(w.Length > 1 ? rest : null);
			case "prefs":
				return string.Concat(Engine.Prefs().Select(kv => kv.Key + " = " + kv.Value + "\n"));
			default:
				return "unknown command: " + w[0] + "\n";
		}
		Engine.Step();
		return "";
	}

	/// <summary>The active objects under path (all scene roots when null): names, texts, sprites and button state.</summary>
	public static string Show(string path = null)
	{
		StringBuilder sb = new StringBuilder();
		if (path == null)
		{
			foreach (GameObject root in Engine.RootObjects())
				Show(root.transform, 0, sb);
		}
		else
		{
			GameObject go = Find(path);
			if (go == null)
				return "no active object at " + path + "\n";
			Show(go.transform, 0, sb);
		}
		return sb.ToString();
	}

	/// <summary>GameObject.Find, where a part of the path may end in [N]: the N-th (from 1) active object of that name, in the order show lists them.</summary>
	static GameObject Find(string path)
	{
		int at = path.IndexOf('[');
		if (at < 0)
			return GameObject.Find(path);
		int slash = path.LastIndexOf('/', at);
		GameObject parent = slash < 0 ? null : GameObject.Find(path.Substring(0, slash));
		if (slash >= 0 && parent == null)
			return null;
		IEnumerable<Transform> among = parent == null ? Engine.RootObjects().SelectMany(g => g.GetComponentsInChildren<Transform>()) : Children(parent.transform);
		Transform found = null;
		foreach (string part in path.Substring(slash + 1).Split('/'))
		{
			Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
			string name = m.Success ? m.Groups[1].Value : part;
			found = among.Where(c => c.name == name).Skip(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault();
			if (found == null)
				return null;
			among = Children(found);
		}
		return found.gameObject;
	}

	static IEnumerable<Transform> Children(Transform t)
	{
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy);
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		sb.Append(' ', depth * 2).Append(t.name);
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled)
			sb.Append(" text=\"").Append(text.text).Append('"');
		Image image = t.GetComponent<Image>();
		if (image != null && image.enabled && image.sprite != null)
			sb.Append(" sprite=").Append(image.sprite.name);
		Button button = t.GetComponent<Button>();
		if (button != null)
			sb.Append(button.interactable && button.enabled ? " [button]" : " [button off]");
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i), depth + 1, sb);
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}

/// <summary>Marks a static method that builds the registered scene of that name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
	public readonly string Name;
	public SceneAttribute(string name) { Name = name; }
}

/// <summary>Marks a static method that builds the prefab that Resources.Load finds at that path.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class PrefabAttribute : Attribute
{
	public readonly string Path;
	public PrefabAttribute(string path) { Path = path; }
}
