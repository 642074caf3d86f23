// Stand-in for the Unity engine: the engine player's part. A start or a test registers scenes,
// steps frames, feeds input and delivers contacts with these calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	public static class Host
	{
		internal static List<string> sceneNames = new List<string>();
		static List<Action> sceneBuilders = new List<Action>();
		internal static int loadedLevel = -1;
		static int pendingLoad = -1;
		static float fixedTime;
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static bool quit;

		// Forgets every object, scene, save, input and setting, for a new run.
		public static void Reset(string prefsFile = null)
		{
			GameObject.all.Clear();
			sceneNames.Clear();
			sceneBuilders.Clear();
			pendingDestroys.Clear();
			loadedLevel = pendingLoad = -1;
			quit = false;
			Time.time = Time.timeSinceLevelLoad = fixedTime = 0;
			Time.timeScale = 1;
			Input.held.Clear();
			Application.platform = RuntimePlatform.WindowsEditor;
			AudioListener.volume = 1;
			PlayerPrefs.Use(prefsFile);
			EndInput();
		}

		// Registers the next scene in build order, with the code that builds it.
		public static void AddScene(string name, Action build)
		{
			sceneNames.Add(name);
			sceneBuilders.Add(build);
		}

		// An object built like any other but kept out of the scene, to be instantiated.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void Hold(KeyCode key)
		{
			if (Input.held.Add(key)) Input.down.Add(key);
		}

		public static void Release(KeyCode key) { Input.held.Remove(key); }

		// Mouse button 0 pressed at a screen point in the next frame.
		public static void Click(Vector2 point)
		{
			Input.mousePosition = point;
			Input.mouseDown = true;
		}

		// Clicks at the object's screen point, as seen by the main camera.
		public static void Click(GameObject target) { Click(Camera.main.WorldToScreenPoint(target.transform.position)); }

		public static void Touch(Vector2 position, TouchPhase phase) { Input.touches.Add(new Touch { position = position, phase = phase }); }

		public static void Trigger(GameObject receiver, GameObject other) { receiver.SendMessage("OnTriggerEnter", other.collider); }
		public static void CollisionEnter(GameObject receiver, GameObject other) { receiver.SendMessage("OnCollisionEnter", new Collision(other.collider)); }
		public static void CollisionExit(GameObject receiver, GameObject other) { receiver.SendMessage("OnCollisionExit", new Collision(other.collider)); }

		// One frame of the given length.
		public static void Step(float frame = 1 / 60f)
		{
			float dt = frame * Time.timeScale;
			RunStarts();
			fixedTime += dt;
			while (fixedTime >= Time.fixedDeltaTime && dt > 0) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				// Bodies only gain velocity from gravity and move by it, and no contacts are
				// found, unlike Unity's physics, which collides bodies and sends OnTriggerEnter
				// and OnCollisionEnter itself; a caller must deliver these with Trigger and
				// CollisionEnter.
				foreach (Rigidbody body in SceneObjects().Select(g => g.rigidbody).Where(b => b != null && !b.isKinematic).ToList()) {
					if (body.useGravity) body.velocity += Physics.gravity * Time.fixedDeltaTime;
					body.transform.position += body.velocity * Time.fixedDeltaTime;
				}
				RunStarts();
			}
			Time.deltaTime = dt;
			Time.time += dt;
			Time.timeSinceLevelLoad += dt;
			Broadcast("Update");
			foreach (MonoBehaviour b in Behaviours()) {
				foreach (Invocation call in b.invocations.Where(i => i.due <= Time.time).ToList()) {
					if (call.repeat > 0) call.due += call.repeat;
					else b.invocations.Remove(call);
					if (Live(b)) Call(b, call.method, null);
				}
			}
			RunStarts();
			Broadcast("LateUpdate");
			// OnGUI runs once for each press of the frame, then once to repaint.
			if (Input.mouseDown) Gui(EventType.MouseDown);
			foreach (KeyCode key in Input.down) Gui(EventType.KeyDown);
			Gui(EventType.Repaint);
			EndOfFrame();
		}

		/// <summary>
		/// Only MouseDown, KeyDown and Repaint events reach OnGUI here; Unity also sends a Layout
		/// event ahead of them, which this host never does.
		/// </summary>
		static void Gui(EventType type)
		{
			Event.current = new Event { type = type };
			Broadcast("OnGUI");
		}

		// Steps frames for the given seconds of real time.
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 60); i++) Step();
		}

		static void EndOfFrame()
		{
			RunStarts();
			foreach (var due in pendingDestroys.Where(p => p.Value <= Time.time).ToList()) {
				pendingDestroys.Remove(due);
				DestroyNow(due.Key);
			}
			EndInput();
			if (pendingLoad < 0) return;
			int index = pendingLoad;
			pendingLoad = -1;
			foreach (GameObject g in SceneObjects(true).Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(g);
			loadedLevel = index;
			Time.timeSinceLevelLoad = 0;
			sceneBuilders[index]();
		}

		static void EndInput()
		{
			Input.down.Clear();
			Input.touches.Clear();
			Input.mouseDown = false;
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= sceneNames.Count) Debug.LogError("Level is not in the build settings: " + index);
			else pendingLoad = index;
		}

		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive = false)
		{
			return GameObject.all.ToList().Where(g => !g.destroyed && (includeInactive ? !g.transform.root.gameObject.prefab : g.activeInHierarchy));
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Live(b)) Call(b, message, null);
		}

		static void RunStarts()
		{
			List<MonoBehaviour> waiting;
			while ((waiting = Behaviours().Where(b => !b.started && Live(b)).ToList()).Count > 0)
				foreach (MonoBehaviour b in waiting) {
					b.started = true;
					Call(b, "Start", null);
				}
		}

		// Awake, once per component, for each active object of the tree.
		internal static void Wake(GameObject root)
		{
			foreach (GameObject g in GameObject.Tree(root).Where(g => g.activeInHierarchy).ToList())
				foreach (Component c in g.components.ToList())
					if (!c.awake) {
						c.awake = true;
						if (c is MonoBehaviour) Call((MonoBehaviour)c, "Awake", null);
					}
		}

		// Finds a method by name on the class or its bases, public or not.
		internal static void Call(MonoBehaviour target, string method, object value)
		{
			int count = value == null ? 0 : 1;
			string key = target.GetType().FullName + "." + method + "/" + count;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(i => i.Name == method && i.GetParameters().Length <= count).OrderByDescending(i => i.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return;
			// An exception from a script leaves Step and ends the frame there, unlike Unity, which
			// logs it and goes on calling the other scripts.
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static Type ScriptType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		internal static Component NewComponent(GameObject owner, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = owner;
			owner.components.Add(c);
			return c;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			go.transform.SetParentLocal(null);
			foreach (GameObject g in GameObject.Tree(go).ToList()) {
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
				GameObject.all.Remove(g);
			}
		}

		// Copies a tree of objects; a reference to an object inside the tree points at its copy.
		internal static GameObject Copy(GameObject source)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Wake(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, isStatic = source.isStatic, active = false };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParentLocal(parent);
			copy.transform.localPos = source.transform.localPos;
			copy.transform.localRot = source.transform.localRot;
			copy.transform.localScl = source.transform.localScl;
			foreach (Component c in source.components.Skip(1)) map[c] = NewComponent(copy, c.GetType());
			foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, copy.transform, map);
			copy.active = source.activeSelf;
			return copy;
		}

		static void CopyFields(object source, object copy, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool engine = t.Assembly == typeof(Host).Assembly;
					// Private fields of game scripts are not copied even with SerializeField,
					// unlike Unity's Instantiate, which copies them; in the copy they keep the
					// values that initializers give.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !(engine || f.IsPublic)) continue;
					object value = f.GetValue(source);
					Array array = value as Array;
					if (array != null) {
						array = (Array)array.Clone();
						for (int i = 0; i < array.Length; i++) array.SetValue(Mapped(array.GetValue(i), map), i);
						value = array;
					}
					// Values other than arrays, such as a List, are set as the same reference, so
					// source and copy share one list, whereas Unity's Instantiate gives the copy
					// its own serialized list.
					f.SetValue(copy, Mapped(value, map));
				}
		}

		static object Mapped(object value, Dictionary<object, object> map)
		{
			object copy;
			return value != null && map.TryGetValue(value, out copy) ? copy : value;
		}
	}
}
