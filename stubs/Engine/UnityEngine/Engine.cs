// Stand-in for the Unity engine: the player loop, messages, scenes, prefabs and input. The host drives it;
// the game scripts never call the members marked "host" below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public bool endOfFrame;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool buildingAsset;
		static readonly List<Component> behaviours = new List<Component>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Action> inputs = new List<Action>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<long, Collider[]> touchingPairs = new Dictionary<long, Collider[]>();
		static GameObject mouseOver;
		static string pendingLevel;
		static bool loading;

		internal static double time;
		static int frameCount;

		/// <summary>host: true once Application.Quit has run.</summary>
		public static bool hasQuit { get; internal set; }

		/// <summary>host: the scene's objects that have no parent.</summary>
		public static List<GameObject> roots
		{
			get { return objects.FindAll(o => !o.destroyed && o.transform.parent == null); }
		}

		/// <summary>host: drops every object, scene, prefab and pending call, and sets the two paths.</summary>
		public static void Reset(string dataPath, string persistentDataPath)
		{
			foreach (GameObject o in objects.ToArray()) Kill(o);
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			routines.Clear();
			toDestroy.Clear();
			inputs.Clear();
			scenes.Clear();
			prefabs.Clear();
			touchingPairs.Clear();
			mouseOver = null;
			pendingLevel = null;
			hasQuit = false;
			time = 0;
			Input.Clear();
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>host: registers the code that builds a scene under its name.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>host: builds a prefab, kept out of the scene, that Resources.Load(path) returns.</summary>
		public static GameObject AddPrefab(string path, Func<GameObject> build)
		{
			buildingAsset = true;
			try
			{
				GameObject prefab = build();
				prefab.name = path.Substring(path.LastIndexOf('/') + 1);
				prefabs[path] = prefab;
				return prefab;
			}
			finally
			{
				buildingAsset = false;
			}
		}

		/// <summary>host: a tap at a screen pixel (origin bottom left) during the next frame.</summary>
		public static void Tap(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown = true;
		}

		/// <summary>host: an input event (a click, a typed value) delivered during the next frame, after its Start pass.</summary>
		public static void Deliver(Action input)
		{
			inputs.Add(input);
		}

		/// <summary>host: a key released during the next frame.</summary>
		public static void KeyUp(KeyCode key)
		{
			Input.keysUp.Add(key);
		}

		/// <summary>host: loads a scene at once, as the player does at launch.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.ToArray())
				if (!o.destroyed && o.transform.parent == null && !o.keepOnLoad) Kill(o);
			objects.RemoveAll(o => o.destroyed);
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded");
				return;
			}
			Application.loadedLevelName = name;
			int first = objects.Count;
			loading = true;
			try
			{
				build();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject o in objects.GetRange(first, objects.Count - first))
				if (o.transform.parent == null) UpdateActive(o, new List<GameObject>());
		}

		/// <summary>host: runs one frame of Time.deltaTime.</summary>
		public static void RunFrame()
		{
			time += Time.deltaTime;
			frameCount++;
			foreach (Component c in behaviours.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && !b.hasStarted && Live(b))
				{
					b.hasStarted = true;
					Call(b, "Start");
				}
			}
			// Hover is tracked only on frames with a tap, so OnMouseEnter and OnMouseExit arrive
			// no earlier than the next tap; Unity checks the object under the mouse every frame.
			if (Input.mouseDown) MouseEvents();
			foreach (Action input in inputs.ToArray())
			{
				try
				{
					input();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
			inputs.Clear();
			ForEachLive("Update");
			foreach (Invocation inv in invokes.FindAll(i => i.due <= time + 1e-9))
			{
				invokes.Remove(inv);
				if (!inv.target.destroyed) Call(inv.target, inv.method);
			}
			Resume(false);
			Triggers();
			ForEachLive("LateUpdate");
			Resume(true);
			foreach (Object o in toDestroy.ToArray()) Kill(o);
			toDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			Input.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void RequestLoad(string name)
		{
			pendingLevel = name;
		}

		internal static void Quit()
		{
			ForEachLive("OnApplicationQuit");
			hasQuit = true;
		}

		static bool Live(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void ForEachLive(string message)
		{
			foreach (Component c in behaviours.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.hasStarted && Live(b)) Call(b, message);
			}
		}

		// Messages --------------------------------------------------------------------------------

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return false;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (Exception e)
			{
				Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && Call(c, name, arg)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object arg, SendMessageOptions options)
		{
			if (!go.activeInHierarchy) return;
			foreach (GameObject o in Subtree(go))
				Send(o, name, arg, SendMessageOptions.DontRequireReceiver);
		}

		static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(go.transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children.ToArray()) Collect(child, list);
		}

		// Life cycle ------------------------------------------------------------------------------

		internal static List<GameObject> ActiveIn(GameObject go)
		{
			return Subtree(go).FindAll(o => o.activeInHierarchy);
		}

		// Awake and OnEnable for what became active, OnDisable for what stopped being active.
		internal static void UpdateActive(GameObject go, List<GameObject> before)
		{
			if (loading || go.asset) return;
			foreach (GameObject o in Subtree(go))
			{
				bool was = before.Contains(o);
				bool now = o.activeInHierarchy;
				if (was == now) continue;
				foreach (Component c in o.components.ToArray())
				{
					if (c.destroyed || c is Transform) continue;
					Behaviour b = c as Behaviour;
					if (now)
					{
						if (!c.awoken)
						{
							c.awoken = true;
							Call(c, "Awake");
						}
						if (b == null || b.enabled) Call(c, "OnEnable");
					}
					else if (c.awoken && (b == null || b.enabled))
					{
						Call(c, "OnDisable");
						routines.RemoveAll(r => r.owner == c);
					}
				}
			}
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.asset) return;
			behaviours.Add(c);
			if (loading || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			Call(c, "Awake");
			Call(c, "OnEnable");
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void Kill(Object obj)
		{
			if (obj.destroyed) return;
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform))
			{
				// Destroying a single component calls only OnDestroy here; Unity also calls
				// OnDisable first when the component is enabled on an active object.
				if (comp.awoken) Call(comp, "OnDestroy");
				Forget(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			// Destroying a Transform takes down its whole GameObject here, whereas Unity refuses
			// to destroy a Transform component and logs an error.
			GameObject go = comp != null ? comp.gameObject : obj as GameObject;
			if (go == null)
			{
				// An asset, such as a texture, has nothing in the scene to take down.
				obj.destroyed = true;
				return;
			}
			List<GameObject> all = Subtree(go);
			foreach (GameObject o in all)
			{
				bool active = o.activeInHierarchy;
				foreach (Component c in o.components)
				{
					Behaviour b = c as Behaviour;
					if (active && c.awoken && (b == null || b.enabled)) Call(c, "OnDisable");
				}
			}
			foreach (GameObject o in all)
			{
				foreach (Component c in o.components)
				{
					if (c.awoken) Call(c, "OnDestroy");
					Forget(c);
				}
				o.destroyed = true;
			}
			Transform parent = go.transform.parent;
			if (parent != null) parent.children.Remove(go.transform);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			behaviours.Remove(c);
			invokes.RemoveAll(i => i.target == c);
			routines.RemoveAll(r => r.owner == c);
		}

		// Instantiate -----------------------------------------------------------------------------

		internal static Object Clone(Object original)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source.transform, null, map);
			copy.transform.localPosition = source.transform.position;
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (GameObject o in Subtree(copy))
				foreach (Component c in o.components)
					if (!(c is Transform)) behaviours.Add(c);
			UpdateActive(copy, new List<GameObject>());
			return map[original];
		}

		static GameObject Copy(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.gameObject.name);
			go.layer = source.gameObject.layer;
			if (!source.gameObject.activeSelf) go.SetActive(false);
			Transform t = go.transform;
			map[source.gameObject] = go;
			map[source] = t;
			if (parent != null)
			{
				t.parent = parent;
			}
			t.localPosition = source.localPosition;
			t.localScale = source.localScale;
			t.localEulerAngles = source.localEulerAngles;
			foreach (Component c in source.gameObject.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.children) Copy(child, t, map);
			return go;
		}

		// Public and [SerializeField] fields are copied; references into the copied hierarchy point at the copies.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
					object value;
					if (CopyValue(f.FieldType, f.GetValue(from), map, out value)) f.SetValue(to, value);
				}
			}
		}

		static bool CopyValue(Type type, object value, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (type.IsValueType || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object mapped;
				if (value != null && map.TryGetValue((Object)value, out mapped)) result = mapped;
				return true;
			}
			if (value is IList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object copied;
					CopyValue(type.GetGenericArguments()[0], item, map, out copied);
					list.Add(copied);
				}
				result = list;
				return true;
			}
			// Fields of any other type, arrays and [Serializable] classes among them, keep the
			// clone's own initial value here, whereas Unity's Instantiate copies those too.
			return false;
		}

		// Invoke and coroutines -------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, due = time + delay });
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				return false;
			}
			// Any yielded value other than WaitForEndOfFrame, WaitForSeconds or a started
			// Coroutine included, just waits one frame here; Unity waits out the seconds or until
			// that coroutine finishes.
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.frame = frameCount;
			return true;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.endOfFrame != endOfFrame || (!endOfFrame && r.frame == frameCount) || !routines.Contains(r)) continue;
				routines.Remove(r);
				if (Step(r)) routines.Add(r);
			}
		}

		// Physics ---------------------------------------------------------------------------------

		internal static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in behaviours)
			{
				Collider col = c as Collider;
				if (col != null && col.enabled && !col.destroyed && col.gameObject.activeInHierarchy) list.Add(col);
			}
			return list;
		}

		static bool Receives(Collider c)
		{
			foreach (Component o in c.gameObject.components)
				if (Find(o.GetType(), "OnTriggerEnter") != null || Find(o.GetType(), "OnTriggerExit") != null) return true;
			return false;
		}

		// Two active colliders whose world boxes start to overlap get OnTriggerEnter, and OnTriggerExit when they part.
		static void Triggers()
		{
			List<Collider> all = Colliders();
			List<Rect> rects = all.ConvertAll(c => c.WorldRect());
			Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!Receives(all[i])) continue;
				Rect ra = rects[i];
				for (int j = 0; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject) continue;
					long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
					if (pairs.ContainsKey(key)) continue;
					Rect rb = rects[j];
					// Overlap is tested on flat world rectangles, and two active colliders pair as
					// soon as one object has a trigger method, with no isTrigger flag or Rigidbody
					// needed. Unity tests 3D volumes and sends trigger messages only when one
					// collider is a trigger and one object has a Rigidbody.
					if (ra.x < rb.x + rb.width && rb.x < ra.x + ra.width && ra.y < rb.y + rb.height && rb.y < ra.y + ra.height)
					{
						pairs[key] = a.id < b.id ? new Collider[] { a, b } : new Collider[] { b, a };
						if (!touchingPairs.ContainsKey(key)) entered.Add(pairs[key]);
					}
				}
			}
			Dictionary<long, Collider[]> old = touchingPairs;
			touchingPairs = pairs;
			foreach (Collider[] p in entered)
			{
				if (p[0].destroyed || p[1].destroyed) continue;
				Send(p[0].gameObject, "OnTriggerEnter", p[1], SendMessageOptions.DontRequireReceiver);
				Send(p[1].gameObject, "OnTriggerEnter", p[0], SendMessageOptions.DontRequireReceiver);
			}
			foreach (KeyValuePair<long, Collider[]> p in old)
			{
				if (pairs.ContainsKey(p.Key) || p.Value[0].destroyed || p.Value[1].destroyed) continue;
				Send(p.Value[0].gameObject, "OnTriggerExit", p.Value[1], SendMessageOptions.DontRequireReceiver);
				Send(p.Value[1].gameObject, "OnTriggerExit", p.Value[0], SendMessageOptions.DontRequireReceiver);
			}
		}

		// OnMouseExit/OnMouseEnter when the collider under the mouse changes, then OnMouseDown to it.
		static void MouseEvents()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			RaycastHit hit;
			GameObject over = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
			if (over != mouseOver)
			{
				if (mouseOver != null) Send(mouseOver, "OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				mouseOver = over;
				if (over != null) Send(over, "OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
			}
			if (over != null) Send(over, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
