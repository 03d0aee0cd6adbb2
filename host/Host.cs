// The start: the commands of the run (wait, tap, key, click, set, drag, show) and the path lookup.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	const int framesPerSecond = 30;

	/// <summary>Frames keep to the clock, 30 a second, as the engine runs them; off, they run as fast as they can.</summary>
	public static bool paced;

	/// <summary>Sets the paths and the server address, registers the scenes and prefabs, loads the scene and runs its first frame.</summary>
	public static void Start(string scene, string save, string assets, string server)
	{
		Engine.Reset(Path.GetFullPath(assets), Path.GetFullPath(save));
		if (server != null)
		{
			string[] parts = server.Split(':');
			PlayerPrefs.SetString("GameClient.address", parts[0]);
			if (parts.Length > 1) PlayerPrefs.SetInt("GameClient.port", int.Parse(parts[1]));
		}
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.RunFrame();
	}

	// click, set and drag reach their object as the engine's input does: inside the next frame, after its Start calls.
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		switch (w[0])
		{
		case "wait":
			Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
			return;
		case "tap":
			Engine.Tap(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
			break;
		case "key":
			Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
			break;
		case "click":
			GameObject target = Find(w[1]);
			Engine.Deliver(() => {
				UIButton button = target.GetComponent<UIButton>();
				if (button != null && !button.isEnabled) Console.WriteLine("click refused: " + w[1] + " is disabled");
				else target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			});
			break;
		case "set":
			GameObject field = Find(w[1]);
			UIInput input = field.GetComponent<UIInput>();
			if (input != null) Engine.Deliver(() => input.value = w.Length > 2 ? w[2] : "");
			else
			{
				float v = float.Parse(w[2], CultureInfo.InvariantCulture);
				Engine.Deliver(() => field.GetComponent<UISlider>().value = v);
			}
			break;
		case "drag":
			UIScrollView view = Find(w[1]).GetComponent<UIScrollView>();
			float dx = float.Parse(w[2], CultureInfo.InvariantCulture);
			Engine.Deliver(() => view.Drag(dx));
			break;
		case "show":
			foreach (GameObject o in Engine.roots) Show(o.transform, o.name, w.Length > 1 ? w[1] : "");
			return;
		default:
			Console.WriteLine("? unknown command: " + w[0]);
			return;
		}
		Frame();
	}

	/// <summary>The end of input: the game quits as the engine quits when the program closes, unless it has quit already.</summary>
	public static void End()
	{
		if (!Engine.hasQuit) Application.Quit();
	}

	public static void Wait(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds * framesPerSecond); i > 0 && !Engine.hasQuit; i--) Frame();
	}

	static void Frame()
	{
		DateTime due = DateTime.UtcNow.AddSeconds(1.0 / framesPerSecond);
		Engine.RunFrame();
		if (paced && due > DateTime.UtcNow) System.Threading.Thread.Sleep(due - DateTime.UtcNow);
	}

	/// <summary>The active object at a path of names, such as Play/levelManager/gamePause.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject o in Engine.roots)
		{
			if (o.name != names[0] || !o.activeSelf) continue;
			Transform t = o.transform;
			for (int i = 1; i < names.Length && t != null; i++) t = Child(t, names[i]);
			if (t != null) return t.gameObject;
		}
		throw new ArgumentException("no active object at " + path);
	}

	static Transform Child(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.name == name && c.gameObject.activeSelf) return c;
		}
		return null;
	}

	// Each active object under the prefix: its path, its screen position through the main camera, and its text or sprite name.
	static void Show(Transform t, string path, string prefix)
	{
		if (!t.gameObject.activeSelf) return;
		if (path.StartsWith(prefix) || prefix.StartsWith(path))
		{
			if (path.StartsWith(prefix))
			{
				StringBuilder sb = new StringBuilder(path);
				Camera cam = Camera.main;
				if (cam != null)
				{
					// An object with a collider is shown at the collider's centre, where a tap meets it.
					Collider col = t.gameObject.GetComponent<Collider>();
					Vector3 p = cam.WorldToScreenPoint(col == null ? t.position : t.position + Vector3.Scale(t.lossyScale, col.center));
					sb.Append(" (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")");
				}
				string text = Text(t.gameObject);
				if (!string.IsNullOrEmpty(text)) sb.Append(" " + text);
				Console.WriteLine(sb.ToString());
			}
			for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).gameObject.name, prefix);
		}
	}

	static string Text(GameObject o)
	{
		UILabel label = o.GetComponent<UILabel>();
		if (label != null) return "\"" + label.text + "\"";
		tk2dTextMesh mesh = o.GetComponent<tk2dTextMesh>();
		if (mesh != null) return "\"" + mesh.text + "\"";
		UIInput input = o.GetComponent<UIInput>();
		if (input != null) return "[" + input.value + "]";
		UISprite sprite = o.GetComponent<UISprite>();
		if (sprite != null) return sprite.spriteName;
		tk2dSprite spr = o.GetComponent<tk2dSprite>();
		if (spr != null) return spr.spriteName;
		UIButton button = o.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return "(disabled)";
		return null;
	}
}
