// Stand-in for the Unity engine's player loop: a plain runtime, not Unity. It calls the scripts' private
// messages by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded...),
// runs coroutines and Invoke, destroys at the end of the frame and loads the scenes the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		private class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public float m_Due;
			public float m_Rate;
		}

		internal static List<GameObject> s_GameObjects = new List<GameObject>();
		internal static List<Behaviour> s_Behaviours = new List<Behaviour>();
		internal static List<string> s_SceneNames = new List<string>();
		internal static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static List<KeyValuePair<string, bool>> s_PendingLoads = new List<KeyValuePair<string, bool>>();
		internal static List<Exception> s_Exceptions = new List<Exception>();
		internal static float s_LevelLoadTime;
		private static int s_Deferring;
		private static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		private static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		private static Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();

		private const BindingFlags c_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static MethodInfo[] FindMethods(Type a_Type, string a_Name)
		{
			string l_Key = a_Type.FullName + "." + a_Name;
			MethodInfo[] l_Methods;
			if (!s_Methods.TryGetValue(l_Key, out l_Methods))
			{
				l_Methods = new MethodInfo[0];
				for (Type l_Type = a_Type; l_Type != null && l_Type != typeof(MonoBehaviour) && l_Type != typeof(Object); l_Type = l_Type.BaseType)
				{
					l_Methods = l_Type.GetMethods(c_Flags).Where(m => m.Name == a_Name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
					if (l_Methods.Length > 0) break;
				}
				s_Methods[l_Key] = l_Methods;
			}
			return l_Methods;
		}

		// Calls a_Method on a_Target as SendMessage does: a one-parameter form gets a_Value, else the plain form.
		// Returns the method's result (null when there is no such method).
		internal static object Call(Component a_Target, string a_Method, object a_Value, bool a_ReturnResult)
		{
			bool l_Found;
			return Call(a_Target, a_Method, a_Value, a_ReturnResult, out l_Found);
		}

		private static object Call(Component a_Target, string a_Method, object a_Value, bool a_ReturnResult, out bool a_Found)
		{
			a_Found = false;
			MethodInfo l_Method = null, l_Plain = null, l_Defaulted = null;
			foreach (MethodInfo l_Candidate in FindMethods(a_Target.GetType(), a_Method))
			{
				ParameterInfo[] l_Parameters = l_Candidate.GetParameters();
				if (l_Parameters.Length == 0) l_Plain = l_Candidate;
				else if (a_Value != null && l_Parameters[0].ParameterType.IsInstanceOfType(a_Value)) l_Method = l_Candidate;
				else if (a_Value == null) l_Defaulted = l_Candidate;
			}
			object[] l_Args = new object[0];
			if (l_Method != null) l_Args = new[] { a_Value };
			else if (l_Plain != null) l_Method = l_Plain;
			else if (l_Defaulted != null)
			{
				Type l_Type = l_Defaulted.GetParameters()[0].ParameterType;
				l_Method = l_Defaulted;
				l_Args = new[] { l_Type.IsValueType ? Activator.CreateInstance(l_Type) : null };
			}
			if (l_Method == null) return null;
			a_Found = true;
			object l_Result = null;
			try
			{
				l_Result = l_Method.Invoke(a_Target, l_Args);
			}
			catch (TargetInvocationException l_Exception)
			{
				s_Exceptions.Add(l_Exception.InnerException);
				Debug.LogException(l_Exception.InnerException);
				return null;
			}
			// Any message whose method returns an enumerator is started as a coroutine, Awake and
			// Update included; Unity does this for Start and some event messages but reports an
			// error for Awake or Update.
			if (!a_ReturnResult && l_Result is IEnumerator && a_Target is MonoBehaviour)
			{
				((MonoBehaviour)a_Target).StartCoroutine((IEnumerator)l_Result);
			}
			return l_Result;
		}

		internal static bool CallMessage(Component a_Target, string a_Method, object a_Value)
		{
			bool l_Found;
			Call(a_Target, a_Method, a_Value, false, out l_Found);
			return l_Found;
		}

		private static bool Live(Behaviour a_Behaviour)
		{
			return !a_Behaviour.m_Destroyed && a_Behaviour.m_EnableCalled && a_Behaviour.gameObject.activeInHierarchy;
		}

		internal static void ComponentAdded(Component a_Component)
		{
			Behaviour l_Behaviour = a_Component as Behaviour;
			if (l_Behaviour == null || a_Component.gameObject.m_IsPrefab) return;
			s_Behaviours.Add(l_Behaviour);
			if (s_Deferring == 0 && a_Component.gameObject.activeInHierarchy) AwakenComponent(l_Behaviour);
		}

		private static void AwakenComponent(Behaviour a_Behaviour)
		{
			if (a_Behaviour.m_Destroyed || !a_Behaviour.gameObject.activeInHierarchy) return;
			if (!a_Behaviour.m_Awoken)
			{
				a_Behaviour.m_Awoken = true;
				Call(a_Behaviour, "Awake", null, false);
			}
			if (a_Behaviour.m_Enabled && !a_Behaviour.m_EnableCalled && !a_Behaviour.m_Destroyed && a_Behaviour.gameObject.activeInHierarchy)
			{
				a_Behaviour.m_EnableCalled = true;
				Call(a_Behaviour, "OnEnable", null, false);
			}
		}

		private static void AwakenOne(GameObject a_Object)
		{
			foreach (Component l_Component in a_Object.m_Components.ToArray())
			{
				if (l_Component is Behaviour) AwakenComponent((Behaviour)l_Component);
			}
		}

		internal static void Awaken(GameObject a_Object)
		{
			if (s_Deferring > 0 || !a_Object.activeInHierarchy) return;
			AwakenOne(a_Object);
			foreach (Transform l_Child in a_Object.transform) Awaken(l_Child.gameObject);
		}

		internal static void Deactivate(GameObject a_Object)
		{
			foreach (GameObject l_Object in a_Object.SelfAndDescendants(true).ToArray())
			{
				foreach (Component l_Component in l_Object.m_Components.ToArray()) Disable(l_Component as Behaviour, true);
			}
		}

		private static void Disable(Behaviour a_Behaviour, bool a_StopCoroutines)
		{
			if (a_Behaviour == null) return;
			if (a_StopCoroutines && a_Behaviour is MonoBehaviour) ((MonoBehaviour)a_Behaviour).StopAllCoroutines();
			if (!a_Behaviour.m_EnableCalled) return;
			a_Behaviour.m_EnableCalled = false;
			Call(a_Behaviour, "OnDisable", null, false);
		}

		internal static void EnabledChanged(Behaviour a_Behaviour)
		{
			if (!a_Behaviour.m_Awoken || a_Behaviour.m_Destroyed || !a_Behaviour.gameObject.activeInHierarchy) return;
			if (a_Behaviour.m_Enabled) AwakenComponent(a_Behaviour);
			else Disable(a_Behaviour, false);
		}

		internal static void QueueDestroy(Object a_Object, float a_Due)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(a_Object, a_Due));
		}

		internal static void DestroyNow(Object a_Object)
		{
			if (a_Object.m_Destroyed) return;
			if (a_Object is GameObject)
			{
				GameObject l_Object = (GameObject)a_Object;
				foreach (Transform l_Child in l_Object.transform) DestroyNow(l_Child.gameObject);
				foreach (Component l_Component in l_Object.m_Components.ToArray()) DestroyComponent(l_Component);
				if (l_Object.transform.parent != null) l_Object.transform.parent.m_Children.Remove(l_Object.transform);
				s_GameObjects.Remove(l_Object);
				l_Object.transform.m_Destroyed = true;
			}
			else if (a_Object is Transform)
			{
				Debug.LogError("Can't destroy Transform component of " + a_Object.name);
				return;
			}
			else if (a_Object is Component)
			{
				DestroyComponent((Component)a_Object);
				((Component)a_Object).gameObject.m_Components.Remove((Component)a_Object);
			}
			a_Object.m_Destroyed = true;
		}

		private static void DestroyComponent(Component a_Component)
		{
			Behaviour l_Behaviour = a_Component as Behaviour;
			if (l_Behaviour != null && !l_Behaviour.m_Destroyed)
			{
				Disable(l_Behaviour, true);
				if (l_Behaviour.m_Awoken) Call(l_Behaviour, "OnDestroy", null, false);
				s_Behaviours.Remove(l_Behaviour);
				s_Invokes.RemoveAll(i => i.m_Owner == l_Behaviour);
			}
			if (!(a_Component is Transform)) a_Component.m_Destroyed = true;
		}

		internal static void AddInvoke(MonoBehaviour a_Owner, string a_Method, float a_Delay, float a_Rate)
		{
			s_Invokes.Add(new InvokeEntry { m_Owner = a_Owner, m_Method = a_Method, m_Due = Time.time + a_Delay, m_Rate = a_Rate });
		}

		internal static void CancelInvoke(MonoBehaviour a_Owner, string a_Method)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.m_Owner, a_Owner) && (a_Method == null || i.m_Method == a_Method));
		}

		internal static bool IsInvoking(MonoBehaviour a_Owner, string a_Method)
		{
			return s_Invokes.Any(i => ReferenceEquals(i.m_Owner, a_Owner) && i.m_Method == a_Method);
		}

		// One frame of the player loop.
		internal static void Frame(float a_DeltaTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = a_DeltaTime;
			Time.unscaledTime += a_DeltaTime;
			Time.realtimeSinceStartup += a_DeltaTime;
			// The step is not capped, unlike Unity, which limits deltaTime to
			// Time.maximumDeltaTime, so a long pause gives one large step here.
			Time.deltaTime = a_DeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
			{
				if (Live(l_Behaviour) && !l_Behaviour.m_Started)
				{
					l_Behaviour.m_Started = true;
					Call(l_Behaviour, "Start", null, false);
				}
			}
			// No FixedUpdate is sent in this loop, unlike Unity, which calls it in steps of
			// fixedDeltaTime.
			foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
			{
				if (Live(l_Behaviour) && l_Behaviour.m_Started) Call(l_Behaviour, "Update", null, false);
			}
			foreach (InvokeEntry l_Invoke in s_Invokes.ToArray())
			{
				if (l_Invoke.m_Due > Time.time || !s_Invokes.Contains(l_Invoke)) continue;
				if (l_Invoke.m_Rate > 0f) l_Invoke.m_Due += l_Invoke.m_Rate;
				else s_Invokes.Remove(l_Invoke);
				if (!l_Invoke.m_Owner.m_Destroyed && l_Invoke.m_Owner.gameObject.activeInHierarchy)
				{
					Call(l_Invoke.m_Owner, l_Invoke.m_Method, null, false);
				}
			}
			foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
			{
				MonoBehaviour l_Mono = l_Behaviour as MonoBehaviour;
				if (l_Mono == null || l_Mono.m_Destroyed) continue;
				foreach (Coroutine l_Coroutine in l_Mono.m_Coroutines.ToArray())
				{
					if (!l_Coroutine.Advance()) l_Mono.m_Coroutines.Remove(l_Coroutine);
				}
			}
			foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
			{
				if (Live(l_Behaviour) && l_Behaviour.m_Started) Call(l_Behaviour, "LateUpdate", null, false);
			}
			EndOfFrame();
		}

		private static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> l_Destroy in s_Destroys.ToArray())
			{
				if (l_Destroy.Value > Time.time) continue;
				s_Destroys.Remove(l_Destroy);
				if (!l_Destroy.Key.m_Destroyed) DestroyNow(l_Destroy.Key);
			}
			KeyValuePair<string, bool>[] l_Loads = s_PendingLoads.ToArray();
			s_PendingLoads.RemoveRange(0, l_Loads.Length);
			foreach (KeyValuePair<string, bool> l_Load in l_Loads) LoadScene(l_Load.Key, l_Load.Value);
			Input.s_Down.Clear();
			Input.s_Up.Clear();
			Input.inputString = "";
		}

		internal static void LoadScene(string a_Name, bool a_Additive)
		{
			if (!a_Additive)
			{
				foreach (GameObject l_Object in s_GameObjects.ToArray())
				{
					if (!l_Object.m_Destroyed && l_Object.transform.parent == null && !l_Object.m_DontDestroyOnLoad) DestroyNow(l_Object);
				}
				Application.s_LoadedLevelName = a_Name;
				s_LevelLoadTime = Time.time;
			}
			// A name never registered builds nothing, yet the old scene has already been destroyed
			// and the name recorded; Unity reports an error and keeps the current scene.
			Build(s_Scenes.ContainsKey(a_Name) ? s_Scenes[a_Name] : null);
			if (!a_Additive)
			{
				int l_Index = s_SceneNames.IndexOf(a_Name);
				foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
				{
					if (Live(l_Behaviour)) Call(l_Behaviour, "OnLevelWasLoaded", l_Index, false);
				}
			}
		}

		// Sends an application message (OnApplicationPause, OnApplicationQuit) to every live script.
		internal static void SendToAll(string a_Method, object a_Value)
		{
			foreach (Behaviour l_Behaviour in s_Behaviours.ToArray())
			{
				if (Live(l_Behaviour)) Call(l_Behaviour, a_Method, a_Value, false);
			}
		}

		// Runs a_Build with the lifecycle held back, then wakes what it made, as a scene load does.
		internal static void Build(Action a_Build)
		{
			int l_Before = s_GameObjects.Count;
			s_Deferring++;
			try
			{
				if (a_Build != null) a_Build();
			}
			finally
			{
				s_Deferring--;
			}
			foreach (GameObject l_Object in s_GameObjects.Skip(l_Before).ToArray())
			{
				if (s_Deferring == 0 && !l_Object.m_Destroyed && l_Object.activeInHierarchy) AwakenOne(l_Object);
			}
		}

		// Makes a prefab: objects kept out of the scene, never woken or updated, for Instantiate to clone.
		internal static GameObject MakePrefab(Func<GameObject> a_Build)
		{
			int l_Before = s_GameObjects.Count;
			GameObject l_Prefab;
			s_Deferring++;
			try
			{
				l_Prefab = a_Build();
			}
			finally
			{
				s_Deferring--;
			}
			foreach (GameObject l_Object in s_GameObjects.Skip(l_Before).ToArray())
			{
				l_Object.m_IsPrefab = true;
				s_GameObjects.Remove(l_Object);
				foreach (Component l_Component in l_Object.m_Components) s_Behaviours.Remove(l_Component as Behaviour);
			}
			return l_Prefab;
		}

		internal static Object Instantiate(Object a_Original, Vector3? a_Position, Quaternion? a_Rotation, Transform a_Parent)
		{
			GameObject l_Source = a_Original as GameObject ?? (a_Original is Component ? ((Component)a_Original).gameObject : null);
			if (l_Source == null) return a_Original.CloneAsset();
			Dictionary<object, object> l_Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject l_Clone = null;
			Build(() =>
			{
				l_Clone = CloneTree(l_Source, l_Map);
				foreach (KeyValuePair<object, object> l_Pair in l_Map.ToArray())
				{
					if (l_Pair.Key is Component && !(l_Pair.Key is Transform)) CopyFields(l_Pair.Key, l_Pair.Value, l_Map, 0);
				}
				l_Clone.name = l_Source.name + "(Clone)";
				if (a_Parent != null) l_Clone.transform.SetParent(a_Parent, false);
				if (a_Position.HasValue) l_Clone.transform.position = a_Position.Value;
				if (a_Rotation.HasValue) l_Clone.transform.rotation = a_Rotation.Value;
			});
			return (Object)l_Map[a_Original];
		}

		private static GameObject CloneTree(GameObject a_Source, Dictionary<object, object> a_Map)
		{
			GameObject l_Clone = new GameObject(a_Source.name);
			l_Clone.m_ActiveSelf = a_Source.m_ActiveSelf;
			l_Clone.tag = a_Source.tag;
			l_Clone.layer = a_Source.layer;
			a_Map[a_Source] = l_Clone;
			a_Map[a_Source.transform] = l_Clone.transform;
			l_Clone.transform.localPosition = a_Source.transform.localPosition;
			l_Clone.transform.localRotation = a_Source.transform.localRotation;
			l_Clone.transform.localScale = a_Source.transform.localScale;
			foreach (Component l_Component in a_Source.m_Components)
			{
				if (l_Component is Transform || l_Component.m_Destroyed) continue;
				Component l_Copy = (Component)Activator.CreateInstance(l_Component.GetType(), true);
				l_Copy.Attach(l_Clone);
				l_Clone.m_Components.Add(l_Copy);
				if (l_Component is Behaviour) ((Behaviour)l_Copy).m_Enabled = ((Behaviour)l_Component).m_Enabled;
				ComponentAdded(l_Copy);
				a_Map[l_Component] = l_Copy;
			}
			foreach (Transform l_Child in a_Source.transform)
			{
				CloneTree(l_Child.gameObject, a_Map).transform.SetParent(l_Clone.transform, false);
			}
			return l_Clone;
		}

		private static bool IsEngineBase(Type a_Type)
		{
			return a_Type == typeof(MonoBehaviour) || a_Type == typeof(Behaviour) || a_Type == typeof(Component) || a_Type == typeof(Object) || a_Type == typeof(object);
		}

		// Copies what Unity would serialize: public or [SerializeField] fields of the game's types
		// (every field of the stand-ins' own types), pointing references inside the original at the clone.
		private static void CopyFields(object a_Source, object a_Target, Dictionary<object, object> a_Map, int a_Depth)
		{
			for (Type l_Type = a_Source.GetType(); l_Type != null && !IsEngineBase(l_Type); l_Type = l_Type.BaseType)
			{
				bool l_StandIn = l_Type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo l_Field in l_Type.GetFields(c_Flags))
				{
					if (l_Field.IsInitOnly || l_Field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!l_StandIn && !l_Field.IsPublic && !l_Field.IsDefined(typeof(SerializeField), false)) continue;
					if (!l_StandIn && !IsSerializable(l_Field.FieldType)) continue;
					l_Field.SetValue(a_Target, Remap(l_Field.GetValue(a_Source), a_Map, a_Depth));
				}
			}
		}

		private static bool IsSerializable(Type a_Type)
		{
			if (a_Type.IsArray) return IsSerializable(a_Type.GetElementType());
			if (a_Type.IsGenericType) return a_Type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(a_Type.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(a_Type) || a_Type.IsInterface || a_Type == typeof(object)) return false;
			return a_Type.IsPrimitive || a_Type.IsEnum || a_Type == typeof(string) || typeof(Object).IsAssignableFrom(a_Type)
				|| a_Type.IsValueType || a_Type.IsDefined(typeof(SerializableAttribute), false);
		}

		private static object Remap(object a_Value, Dictionary<object, object> a_Map, int a_Depth)
		{
			if (a_Value == null || a_Value is string || a_Value.GetType().IsValueType) return a_Value;
			object l_Mapped;
			if (a_Map.TryGetValue(a_Value, out l_Mapped)) return l_Mapped;
			if (a_Value is Object) return a_Value;
			if (a_Value is Array)
			{
				Array l_Array = (Array)((Array)a_Value).Clone();
				for (int i = 0; i < l_Array.Length; i++) l_Array.SetValue(Remap(l_Array.GetValue(i), a_Map, a_Depth), i);
				return l_Array;
			}
			if (a_Value is IList && a_Value.GetType().IsGenericType)
			{
				IList l_List = (IList)Activator.CreateInstance(a_Value.GetType());
				foreach (object l_Item in (IList)a_Value) l_List.Add(Remap(l_Item, a_Map, a_Depth));
				return l_List;
			}
			if (a_Depth < 8 && a_Value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(a_Value is Delegate))
			{
				object l_Copy = Activator.CreateInstance(a_Value.GetType(), true);
				CopyFields(a_Value, l_Copy, a_Map, a_Depth + 1);
				return l_Copy;
			}
			return a_Value;
		}

		internal static void Reset()
		{
			foreach (GameObject l_Object in s_GameObjects.ToArray())
			{
				if (!l_Object.m_Destroyed && l_Object.transform.parent == null) DestroyNow(l_Object);
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_SceneNames.Clear();
			s_Scenes.Clear();
			s_PendingLoads.Clear();
			s_Exceptions.Clear();
			s_Destroys.Clear();
			s_Invokes.Clear();
			s_LevelLoadTime = 0f;
			Application.s_LoadedLevelName = "";
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.s_Held.Clear();
			Input.s_Down.Clear();
			Input.s_Up.Clear();
			Input.s_Touches = new Touch[0];
			Application.platform = RuntimePlatform.Android;
			Application.internetReachability = NetworkReachability.NotReachable;
			Screen.width = 1024;
			Screen.height = 768;
			SystemInfo.deviceModel = "Stand-in device";
			SystemInfo.systemMemorySize = 2048;
			lock (Debug.s_Log) Debug.s_Log.Clear();
		}
	}
}
