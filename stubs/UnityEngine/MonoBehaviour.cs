// Stands in for UnityEngine.MonoBehaviour: the base of the game's scripts. The player calls their Unity messages
// (Awake, Start, Update, OnGUI; found by reflection, cached per type) and runs their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal const int AWAKE = 0, START = 1, UPDATE = 2, ONGUI = 3;
		/// <summary>
		/// Only these four messages are ever called. Unity also calls others, such as OnEnable or
		/// FixedUpdate.
		/// </summary>
		static readonly string[] s_messageNames = { "Awake", "Start", "Update", "OnGUI" };
		static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();

		internal bool m_started;

		public MonoBehaviour() { }

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			co.Advance();
			if (!co.m_done) Player.s_coroutines.Add(co);
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		internal bool isActiveAndEnabled { get { return !m_destroyed && enabled && gameObject.activeInHierarchy; } }

		internal void CallAwake() { Call(AWAKE); }

		// calls one Unity message if this script defines it; a Start that returns an IEnumerator runs as a coroutine
		internal void Call(int message)
		{
			MethodInfo m = Messages(GetType())[message];
			if (m == null) return;
			object result = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			if (result is IEnumerator) StartCoroutine((IEnumerator)result);
		}

		static MethodInfo[] Messages(Type type)
		{
			MethodInfo[] found;
			if (s_messages.TryGetValue(type, out found)) return found;
			found = new MethodInfo[s_messageNames.Length];
			for (int i = 0; i < found.Length; i++)
				for (Type t = type; t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
					found[i] = t.GetMethod(s_messageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			s_messages[type] = found;
			return found;
		}
	}
}
