// Stand-in for the Unity engine (UnityEngine): the engine core that Unity keeps in native code. It holds the
// live scene, calls the script messages by name in Unity's frame order, runs coroutines, destroys objects at
// the end of the frame and loads scenes through the builders the host registered (UnityEngine.StandIn.Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal enum Msg
		{
			Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnPostRender, OnDisable, OnDestroy,
			OnApplicationQuit, Count
		}

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();
		internal static int s_PrefabBuildDepth;
		internal static int s_SceneBuildDepth;
		internal static string s_PendingLevel;
		internal static string s_LoadedLevelName = "";
		internal static bool s_QuitSent;
		static float s_FixedTime;

		// ---- components and messages ----

		internal static Component CreateComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
				return null;
			}
			return (Component)Activator.CreateInstance(type, true);
		}

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || c.m_GameObject.m_IsAsset)
				return;
			s_Behaviours.Add(mb);
			if (s_SceneBuildDepth > 0)
			{
				mb.m_AwakePending = true;
				s_PendingAwake.Add(mb);
			}
			else
				Awaken(mb);
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.m_Awoken || mb.m_AwakePending || !mb.m_GameObject.activeInHierarchy)
				return;
			mb.m_Awoken = true;
			Send(mb, Msg.Awake);
			if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Send(mb, Msg.OnEnable);
			}
		}

		static MethodInfo[] MessagesOf(Type type)
		{
			MethodInfo[] table;
			if (s_Messages.TryGetValue(type, out table))
				return table;
			table = new MethodInfo[(int)Msg.Count];
			for (int i = 0; i < table.Length; i++)
			{
				string name = ((Msg)i).ToString();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (m != null && !m.IsGenericMethodDefinition)
					{
						table[i] = m;
						break;
					}
				}
			}
			s_Messages[type] = table;
			return table;
		}

		internal static bool Has(MonoBehaviour mb, Msg msg)
		{
			return MessagesOf(mb.GetType())[(int)msg] != null;
		}

		internal static void Send(MonoBehaviour mb, Msg msg)
		{
			MethodInfo m = MessagesOf(mb.GetType())[(int)msg];
			if (m == null)
				return;
			object result;
			try
			{
				result = m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			if (msg == Msg.Start && result is IEnumerator)
				StartCoroutine(mb, (IEnumerator)result);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.m_Started)
				return;
			mb.m_Started = true;
			Send(mb, Msg.Start);
		}

		static void RunMessage(Msg msg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!Runs(mb))
					continue;
				EnsureStarted(mb);
				if (Runs(mb))
					Send(mb, msg);
			}
		}

		// ---- enabling and activation ----

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_Enabled == value)
				return;
			b.m_Enabled = value;
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy)
				return;
			if (value && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Send(mb, Msg.OnEnable);
			}
			else if (!value && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Send(mb, Msg.OnDisable);
			}
		}

		internal static List<KeyValuePair<GameObject, bool>> CaptureActive(GameObject root)
		{
			List<KeyValuePair<GameObject, bool>> states = new List<KeyValuePair<GameObject, bool>>();
			Collect(root, states);
			return states;
		}

		static void Collect(GameObject go, List<KeyValuePair<GameObject, bool>> states)
		{
			states.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, states);
		}

		internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> states)
		{
			foreach (KeyValuePair<GameObject, bool> s in states)
			{
				GameObject go = s.Key;
				if (go.m_IsAsset || go.m_Destroyed)
					continue;
				bool now = go.activeInHierarchy;
				if (now == s.Value)
					continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Destroyed || mb.m_AwakePending)
						continue;
					if (now)
					{
						if (!mb.m_Awoken)
							Awaken(mb);
						else if (mb.m_Enabled && !mb.m_OnEnableCalled && go.activeInHierarchy)
						{
							mb.m_OnEnableCalled = true;
							Send(mb, Msg.OnEnable);
						}
					}
					else
					{
						if (mb.m_OnEnableCalled)
						{
							mb.m_OnEnableCalled = false;
							Send(mb, Msg.OnDisable);
						}
						StopCoroutines(mb, null);
					}
				}
			}
		}

		internal static void SetActive(GameObject go, bool value, bool recursive)
		{
			List<KeyValuePair<GameObject, bool>> states = CaptureActive(go);
			if (recursive)
			{
				foreach (KeyValuePair<GameObject, bool> s in states)
					s.Key.m_Active = value;
			}
			else
				go.m_Active = value;
			ApplyActiveChanges(states);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (obj.m_Destroyed || s_DestroyQueue.Contains(obj))
				return;
			s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				Transform parent = go.m_Transform.m_Parent;
				if ((object)parent != null)
					parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent(c);
				if ((object)c.m_GameObject != null)
					c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			go.m_Destroyed = true;
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && !c.m_GameObject.m_IsAsset)
			{
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Send(mb, Msg.OnDisable);
				}
				if (mb.m_Awoken)
					Send(mb, Msg.OnDestroy);
				StopCoroutines(mb, null);
			}
			c.m_Destroyed = true;
		}

		static void ProcessDestroyQueue()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object obj in batch)
					DestroyNow(obj);
			}
			Compact();
		}

		static void Compact()
		{
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.m_Routine.MoveNext())
				{
					co.m_Done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co.m_Done = true;
				return;
			}
			object current = co.m_Routine.Current;
			co.m_Waiting = current;
			co.m_ResumeFrame = Time.frameCount + 1;
			if (current is WaitForSeconds)
				co.m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
			else if (current is IEnumerator)
			{
				Coroutine child = new Coroutine(co.m_Owner, (IEnumerator)current);
				child.m_Parent = co;
				s_Coroutines.Add(child);
				co.m_Waiting = child;
				Step(child);
			}
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.m_ResumeFrame)
				return false;
			object w = co.m_Waiting;
			if (w is WaitForSeconds)
				return Time.time >= co.m_ResumeTime;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			// Anything else yielded resumes after Update on the next frame; Unity resumes
			// WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the next
			// fixed step.
			return true;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy || ((object)co.m_Parent != null && co.m_Parent.m_Done))
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co))
					Step(co);
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			// A name stops every routine of this owner whose iterator type name begins with the
			// name in angle brackets, however it was started; Unity's StopCoroutine(string) only
			// stops coroutines started by name.
			string prefix = methodName == null ? null : "<" + methodName + ">";
			foreach (Coroutine co in s_Coroutines)
			{
				if ((object)co.m_Owner == (object)owner && (prefix == null || co.m_Routine.GetType().Name.StartsWith(prefix, StringComparison.Ordinal)))
					co.m_Done = true;
			}
		}

		// ---- scenes ----

		internal static void RequestLevel(string name)
		{
			if (name == null || !s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
				return;
			}
			s_PendingLevel = name;
		}

		internal static void LoadPendingLevel()
		{
			if (s_PendingLevel == null)
				return;
			string name = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyNow(go);
			}
			Compact();
			s_LoadedLevelName = name;
			RunBuilder(s_Scenes[name]);
		}

		// Runs a scene builder; as when Unity loads a scene, Awake/OnEnable come after every object exists.
		internal static void RunBuilder(Action builder)
		{
			s_SceneBuildDepth++;
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_SceneBuildDepth--;
			}
			if (s_SceneBuildDepth == 0)
				FlushPendingAwake();
		}

		static void FlushPendingAwake()
		{
			MonoBehaviour[] pending = s_PendingAwake.ToArray();
			s_PendingAwake.Clear();
			foreach (MonoBehaviour mb in pending)
				mb.m_AwakePending = false;
			foreach (MonoBehaviour mb in pending)
				Awaken(mb);
		}

		internal static void QueueAwake(MonoBehaviour mb)
		{
			if (s_SceneBuildDepth > 0)
			{
				mb.m_AwakePending = true;
				s_PendingAwake.Add(mb);
			}
			else
				Awaken(mb);
		}

		// ---- the frame ----

		internal static void RunFrame()
		{
			Time.Advance();
			Input.BeginFrame();
			GUI.BeginFrame();

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (Runs(mb))
					EnsureStarted(mb);
			}

			float step = Time.fixedDeltaTime;
			if (step > 0f)
			{
				// No cap here: a long frame runs every fixed step that fits before Time.time,
				// while Unity stops catching up once Time.maximumDeltaTime is spent.
				while (s_FixedTime + step <= Time.time)
				{
					s_FixedTime += step;
					Time.s_InFixedStep = true;
					try
					{
						RunMessage(Msg.FixedUpdate);
					}
					finally
					{
						Time.s_InFixedStep = false;
					}
				}
			}

			RunMessage(Msg.Update);
			ResumeCoroutines();
			RunMessage(Msg.LateUpdate);
			// OnGUI runs before OnPostRender here; Unity calls OnPostRender while cameras render
			// and OnGUI after rendering.
			RunGUI();
			RunPostRender();
			ProcessDestroyQueue();

			if (Application.s_QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (!mb.m_Destroyed && mb.m_Awoken)
						Send(mb, Msg.OnApplicationQuit);
				}
			}

			LoadPendingLevel();
			GUI.EndFrame();
		}

		static void RunGUI()
		{
			List<MonoBehaviour> guis = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in s_Behaviours)
			{
				if (Runs(mb) && Has(mb, Msg.OnGUI))
					guis.Add(mb);
			}
			if (guis.Count == 0)
				return;

			// One Layout event opens the whole pass here, while Unity sends a Layout event before
			// each input event and before Repaint.
			List<Event> events = new List<Event>();
			events.Add(new Event(EventType.Layout));
			events.AddRange(Input.GuiEvents());
			events.Add(new Event(EventType.Repaint));

			foreach (Event e in events)
			{
				List<MonoBehaviour> order = new List<MonoBehaviour>(guis);
				bool repaint = e.type == EventType.Repaint;
				// Lower depth is on top: it gets input first and is painted last.
				StableSort(order, repaint);
				Event.current = e;
				foreach (MonoBehaviour mb in order)
				{
					// useGUILayout = false spares the script the Layout event, as in Unity.
					if (!Runs(mb) || (e.type == EventType.Layout && !mb.useGUILayout))
						continue;
					EnsureStarted(mb);
					if (!Runs(mb))
						continue;
					GUI.BeginOnGUI(mb.m_GUIDepth);
					try
					{
						Send(mb, Msg.OnGUI);
					}
					finally
					{
						mb.m_GUIDepth = GUI.depth;
					}
				}
			}
			Event.current = null;
		}

		static void StableSort(List<MonoBehaviour> list, bool descending)
		{
			MonoBehaviour[] items = list.ToArray();
			int[] index = new int[items.Length];
			for (int i = 0; i < index.Length; i++)
				index[i] = i;
			Array.Sort(index, (a, b) =>
			{
				int c = items[a].m_GUIDepth.CompareTo(items[b].m_GUIDepth);
				if (descending)
					c = -c;
				return c != 0 ? c : a.CompareTo(b);
			});
			list.Clear();
			foreach (int i in index)
				list.Add(items[i]);
		}

		static void RunPostRender()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!Runs(mb) || !Has(mb, Msg.OnPostRender))
					continue;
				Camera cam = mb.m_GameObject.GetComponent<Camera>();
				if ((object)cam == null || !cam.m_Enabled)
					continue;
				EnsureStarted(mb);
				if (Runs(mb))
					Send(mb, Msg.OnPostRender);
			}
		}

		// Destroys everything (DontDestroyOnLoad objects too) without calling any message: a fresh player.
		internal static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingAwake.Clear();
			s_PrefabBuildDepth = 0;
			s_SceneBuildDepth = 0;
			s_PendingLevel = null;
			s_LoadedLevelName = "";
			s_QuitSent = false;
			s_FixedTime = 0f;
		}
	}
}
