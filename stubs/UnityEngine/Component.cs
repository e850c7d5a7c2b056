// Stands in for the Unity engine: Component and Behaviour (the parts attached to a GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject attachedTo;

		public GameObject gameObject { get { return attachedTo; } }
		public Transform transform { get { return attachedTo == null ? null : attachedTo.transform; } }
		public override string name { get { return attachedTo == null ? base.name : attachedTo.name; } set { if (attachedTo != null) attachedTo.name = value; else base.name = value; } }
		public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }
		public bool CompareTag(string tag) { return attachedTo.CompareTag(tag); }

		public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
		public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
		public Component GetComponent(string type) { return attachedTo.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return attachedTo.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return attachedTo.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return attachedTo.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }
		public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }
		public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { attachedTo.GetComponents<T>(results); }
		public Component[] GetComponentsInChildren(Type type) { return attachedTo.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { attachedTo.GetComponentsInChildren<T>(results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { attachedTo.GetComponentsInChildren<T>(includeInactive, results); }
		public Component[] GetComponentsInParent(Type type) { return attachedTo.GetComponentsInParent(type); }
		public T[] GetComponentsInParent<T>() { return attachedTo.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return attachedTo.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { attachedTo.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { attachedTo.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { attachedTo.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { attachedTo.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { attachedTo.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { attachedTo.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { attachedTo.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { attachedTo.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { attachedTo.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { attachedTo.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { attachedTo.SendMessageUpwards(methodName, value, options); }

		// Shortcut properties of old Unity versions.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool enabledRaw { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.RefreshEnabled(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && attachedTo != null && attachedTo.activeInHierarchy; } }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
