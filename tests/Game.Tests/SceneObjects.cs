using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects that a loaded scene holds, made as a scene load makes them: children, components and their serialized fields
/// (set by reflection where private), and the common UI scene's objects.
/// </summary>
public static class SceneObjects
{
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>A field or property of the object's class or a base class, private or not.</summary>
	public static void Set(object target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			PropertyInfo property = t.GetProperty(name, flags);
			if (property != null && property.GetSetMethod(true) != null) { property.SetValue(target, value); return; }
			FieldInfo field = t.GetField(name, flags);
			if (field != null) { field.SetValue(target, value); return; }
		}
		throw new MissingMemberException(target.GetType().Name, name);
	}

	/// <summary>The scene manager with the first scene's root under NowScene; fill gives the root its components before the manager
	/// becomes active, as a scene load does.</summary>
	public static DRSceneManager SceneManager(string rootName, Action<GameObject> fill)
	{
		GameObject go = new GameObject("SceneManager");
		go.SetActive(false);
		DRSceneManager manager = go.AddComponent<DRSceneManager>();
		manager.NowSceneObj = Child(go, "NowScene");
		manager.SceneCachesObj = Child(go, "SceneCaches");
		GameObject root = Child(manager.NowSceneObj, rootName);
		root.AddComponent<DRSceneRootComp>();
		fill(root);
		go.SetActive(true);
		return manager;
	}

	/// <summary>The common UI scene's objects that taps, requests and scene changes go through: the pop-up root with its message,
	/// attachment and original boxes, the communication pop-ups (wait and error), the fade, the talk system, the global calculation
	/// and the bottom scroll message.</summary>
	public static DRPopUpUIManager CommonUI()
	{
		DRPopUpUIManager manager = Add<DRPopUpUIManager>(null, "02_CommonPopUpRoot");
		manager.RefPopupRootNormal = Child(manager.gameObject, "Normal");
		manager.RefPopupRootGame = Child(manager.gameObject, "Game");
		manager.RefPopupRootSystem = Child(manager.gameObject, "System");
		manager.RefPopupRootCommunication = Child(manager.gameObject, "Communication");
		manager.RefAttachmentBoxPrefab = EngineHost.CreateAsset("AttachmentBox");
		manager.RefAttachmentBoxPrefab.AddComponent<DRPopUpAttachmentBox>();
		manager.RefOriginalBoxPrefab = EngineHost.CreateAsset("OriginalBox");
		manager.RefOriginalBoxPrefab.AddComponent<DRPopUpOriginalBox>();
		manager.RefMessageBoxPrefab = EngineHost.CreateAsset("MessageBox");
		DRCommonPopUpMessageBox box = manager.RefMessageBoxPrefab.AddComponent<DRCommonPopUpMessageBox>();
		box.RefTitleLabel = Add<UILabel>(box.gameObject, "Title");
		box.RefMessageLabel = Add<UILabel>(box.gameObject, "Message");
		box.RefButton1 = Add<UIButton>(box.gameObject, "Button1");
		box.RefButton1Label = Add<UILabel>(box.RefButton1.gameObject, "Label");
		box.RefButton2 = Add<UIButton>(box.gameObject, "Button2");
		box.RefButton2Label = Add<UILabel>(box.RefButton2.gameObject, "Label");

		DRCommunicationPopUpUtility communication = Add<DRCommunicationPopUpUtility>(null, "CommunicationPopUp");
		communication.RefCommunicationWaitPopUpObj = EngineHost.CreateAsset("CommunicationWait");
		communication.RefCommunicationWaitPopUpObj.AddComponent<UIPanel>();
		communication.RefCommunicationWaitPopUpObj.AddComponent<DRCommunicationWaitPopUpWindow>().RefTitleLabel = Add<UILabel>(communication.RefCommunicationWaitPopUpObj, "Title");
		communication.RefCommonErrorPopUpObj = EngineHost.CreateAsset("CommonErrorPopUp");
		communication.RefCommonErrorPopUpObj.AddComponent<UIPanel>();
		communication.RefCommonErrorPopUpObj.AddComponent<DRCommonErrorPopUpWindow>().RefErrorMessageLabel = Add<UILabel>(communication.RefCommonErrorPopUpObj, "Message");

		Add<DRFadeManager>(null, "03_CommonFadeUIRoot").RefFadeWidget = Add<UISprite>(null, "Curtain");
		Add<DRTalkSystemController>(null, "TalkSystem");
		Add<DRGlobalCalculateManager>(null, "GlobalCalculate").enabled = false;
		DRBottomScrollMessageUI scrollMessage = Add<DRBottomScrollMessageUI>(null, "BottomScrollMessage");
		scrollMessage.RefScrollMessageLabel = Add<UILabel>(scrollMessage.gameObject, "Label");
		return manager;
	}

	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
				{
					yield return f;
				}
			}
		}
	}

	/// <summary>
	/// The scene's references that the test does not set one by one: each empty reference gets its own
	/// child object (with the component that the field names), a list one per party slot, a table of
	/// settings or a struct of references its default entries, and a reference to one of the game's own
	/// components the scene's one.
	/// </summary>
	public static void Fill(GameObject root, object target, GameObject host = null, int depth = 0)
	{
		host = host ?? ((Component)target).gameObject;
		foreach (FieldInfo f in SerializedFields(target.GetType()))
		{
			object value = f.GetValue(target);
			if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
			{
				f.SetValue(target, Make(root, host, f.FieldType, f.Name, depth));
			}
			else if (f.FieldType.IsValueType && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly == typeof(DRPhaseManager).Assembly && depth < 3)
			{
				Fill(root, value, host, depth + 1);
				f.SetValue(target, value);
			}
			else if (value is System.Collections.IList && f.FieldType.IsArray)
			{
				System.Collections.IList list = (System.Collections.IList)value;
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = list[i] ?? Make(root, host, f.FieldType.GetElementType(), f.Name + i, depth + 1);
				}
			}
		}
	}

	/// <summary>Fills every component of the tree, its children's included, as Fill does.</summary>
	public static void FillTree(GameObject root, GameObject tree)
	{
		foreach (Component c in tree.GetComponentsInChildren<Component>(true))
		{
			Fill(root, c);
		}
	}

	static object Make(GameObject root, GameObject host, Type t, string name, int depth)
	{
		Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		if (element != null)
		{
			System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t.IsArray ? typeof(List<>).MakeGenericType(element) : t);
			int count = element.IsAbstract || (element.Name.StartsWith("DR") && typeof(Component).IsAssignableFrom(element)) ? 0 : typeof(UnityEngine.Object).IsAssignableFrom(element) ? 6 : 128;
			for (int i = 0; i < count && depth < 3; i++)
			{
				list.Add(Make(root, host, element, name + i, depth + 1));
			}
			if (!t.IsArray)
			{
				return list;
			}
			Array array = Array.CreateInstance(element, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
		if (t == typeof(string))
		{
			// Unity saves an unset text as an empty one; every effect of the effect tables is the placeholder effect.
			return name == "RefEffectPath" ? "Effect" : "";
		}
		if (t == typeof(GameObject))
		{
			return Child(host, name);
		}
		if (t == typeof(Transform))
		{
			return Child(host, name).transform;
		}
		if (typeof(Component).IsAssignableFrom(t))
		{
			t = t == typeof(UIWidget) ? typeof(UISprite) : t;
			if (t.Name.StartsWith("DR") || t.IsAbstract)
			{
				return t.IsAbstract ? null : root.GetComponentInChildren(t, true);
			}
			Component added = Child(host, name).AddComponent(t);
			if (depth < 3)
			{
				Fill(root, added, null, depth + 1);
			}
			return added;
		}
		if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(DRPhaseManager).Assembly && t.GetConstructor(Type.EmptyTypes) != null)
		{
			object data = Activator.CreateInstance(t);
			if (depth < 3)
			{
				Fill(root, data, host, depth + 1);
			}
			return data;
		}
		return null;
	}

	/// <summary>A prefab that the scene names: a saved object with the given components, its references filled.</summary>
	public static GameObject Prefab(GameObject root, string name, params Type[] components)
	{
		GameObject prefab = EngineHost.CreateAsset(name);
		foreach (Type t in components)
		{
			Fill(root, prefab.AddComponent(t));
		}
		return prefab;
	}
}
