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
		public Type expectedType = typeof(void);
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

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	Callback mCallback;
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }
	public Parameter[] parameters { get { return mParameters; } set { mParameters = value; } }
	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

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

	public override string ToString()
	{
		return mTarget != null ? mTarget.GetType() + "." + mMethodName : (mMethodName ?? "[delegate]");
	}

	bool Matches(Callback call)
	{
		return mCallback != null ? mCallback.Equals(call) : (call != null && call.Target == (object)mTarget && call.Method.Name == mMethodName);
	}

	/// <summary>Runs every delegate of the list; one-shot delegates are taken off after running.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { ++i; continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate existing in list) if (existing != null && existing.Matches(callback)) return existing;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return;
		EventDelegate del = new EventDelegate();
		del.mCallback = ev.mCallback;
		del.mTarget = ev.mTarget;
		del.mMethodName = ev.mMethodName;
		del.mParameters = ev.mParameters;
		del.oneShot = oneShot;
		list.Add(del);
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

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		return list != null && list.Remove(ev);
	}
}
