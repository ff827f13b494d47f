// General helpers for the scene and prefab builders: objects under a parent, UI pieces, fields, buttons, animation events.
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Build
{
	/// <summary>A new object under parent (a scene root when parent is null) at the local position, inactive when active is false.</summary>
	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	/// <summary>A new object with a component of type T; returns the component.</summary>
	public static T Go<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component
	{
		return Go(name, parent, x, y, active).AddComponent<T>();
	}

	/// <summary>Adds a component of type T and sets its fields or properties by name (private too): name, value, name, value...</summary>
	public static T Add<T>(this GameObject go, params object[] fields) where T : Component
	{
		T c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			Engine.Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>Sets a field or property by name, private too.</summary>
	public static void Set(object target, string field, object value)
	{
		Engine.Set(target, field, value);
	}

	/// <summary>A root "Canvas" of screen size (or another name), with the Canvas component.</summary>
	public static Transform Canvas(string name = "Canvas")
	{
		GameObject go = Go(name);
		go.AddComponent<Canvas>();
		((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return go.transform;
	}

	/// <summary>A "Main Camera" (tagged MainCamera) at z = -100, looking at the canvas.</summary>
	public static Camera Camera()
	{
		Camera cam = Go<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 0, -100);
		return cam;
	}

	public static Image Image(string name, Transform parent, string sprite = null, float x = 0, float y = 0, bool active = true)
	{
		Image image = Go<Image>(name, parent, x, y, active);
		if (sprite != null)
			image.sprite = Resources.Load<Sprite>(sprite);
		return image;
	}

	public static Text Text(string name, Transform parent, string text = "", bool active = true)
	{
		Text t = Go<Text>(name, parent, 0, 0, active);
		t.text = text;
		return t;
	}

	/// <summary>A Text whose TextLocalizer shows the language file's value for key ("" leaves it to the code).</summary>
	public static Text Localized(string name, Transform parent, string key = "")
	{
		Text t = Text(name, parent);
		t.gameObject.Add<TextLocalizer>("TargetKeys", new[] { key });
		return t;
	}

	/// <summary>An Image with a Button; click (a method group of a component in the same prefab or scene) is added as a listener.</summary>
	public static Button Button(string name, Transform parent, UnityAction click = null, float x = 0, float y = 0, bool active = true)
	{
		Image image = Image(name, parent, null, x, y, active);
		Button b = image.gameObject.AddComponent<Button>();
		b.targetGraphic = image;
		if (click != null)
			b.onClick.AddListener(click);
		return b;
	}

	/// <summary>A Button whose click calls target's method by name, with arg (survives Instantiate).</summary>
	public static Button Button(string name, Transform parent, Object target, string method, object arg = null)
	{
		Button b = Button(name, parent);
		b.onClick.AddPersistentListener(target, method, arg);
		return b;
	}

	/// <summary>Adds an Animator to go with its animation events: (key, seconds, method) as Animator.AddEvent takes them.</summary>
	public static Animator Animator(GameObject go, params (string key, float after, string method)[] events)
	{
		Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		foreach (var e in events)
			a.AddEvent(e.key, e.after, e.method);
		return a;
	}

	/// <summary>A BoxCollider on the UI layer, for the Hub tutorial's camera ray.</summary>
	public static void Collider(GameObject go, float width, float height)
	{
		go.layer = LayerMask.NameToLayer("UI");
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 10);
	}
}
