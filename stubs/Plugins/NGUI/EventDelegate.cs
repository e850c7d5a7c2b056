// Stands in for the NGUI plug-in: EventDelegate, a call bound to a delegate or to a method of a MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a call bound by name: a fixed value, or a field/property read from an object when called.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		object mValue;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value
		{
			get
			{
				if (mValue != null || obj == null) return mValue;
				if (string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = obj.GetType().GetField(this.field, flags);
				if (fi != null) return fi.GetValue(obj);
				PropertyInfo pi = obj.GetType().GetProperty(this.field, flags);
				return pi != null ? pi.GetValue(obj, null) : null;
			}
			set { mValue = value; }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;

	/// <summary>A one-shot delegate leaves its list once it has run.</summary>
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }
	public Parameter[] parameters { get { return mParameters; } set { mParameters = value; } }

	void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Calls the bound delegate, or the bound method by reflection with the parameters' values.</summary>
	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo method = null;
		for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == mMethodName && m.GetParameters().Length == (mParameters == null ? 0 : mParameters.Length)) { method = m; break; }
			}
		}
		if (method == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		object[] args = null;
		if (mParameters != null && mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < mParameters.Length; ++i) args[i] = mParameters[i].value;
		}
		method.Invoke(mTarget, args);
		return true;
	}

	bool Matches(Callback call)
	{
		return mCallback != null ? mCallback.Equals(call) : (call != null && call.Target == (object)mTarget && call.Method.Name == mMethodName);
	}

	/// <summary>Runs the delegates that the list holds when called (those added meanwhile wait for the next call).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		if (list == null) return null;
		foreach (EventDelegate existing in list) if (existing != null && existing.Matches(callback)) return existing;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Matches(callback)) { list.RemoveAt(i); return true; }
		}
		return false;
	}
}
