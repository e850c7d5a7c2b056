using System;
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
}
