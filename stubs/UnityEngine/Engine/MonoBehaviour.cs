// Stands in for UnityEngine.MonoBehaviour: a script component with Unity's messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) and coroutines, driven by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a script's lifecycle state: Awake runs at most once, OnEnable, OnDisable and OnDestroy
	/// only after it, per-frame messages are looked up once, and an enumerator from Start runs as a
	/// coroutine.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal Action updateCall;
		internal Action lateUpdateCall;
		internal Action fixedUpdateCall;
		internal Action onGuiCall;
		internal bool callsLooked;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (go != null && !go.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		internal void LookUpCalls()
		{
			if (callsLooked)
			{
				return;
			}
			callsLooked = true;
			updateCall = Messages.MakeCall(this, "Update");
			lateUpdateCall = Messages.MakeCall(this, "LateUpdate");
			fixedUpdateCall = Messages.MakeCall(this, "FixedUpdate");
			onGuiCall = Messages.MakeCall(this, "OnGUI");
		}

		internal void CallAwake()
		{
			if (awoken)
			{
				return;
			}
			awoken = true;
			Messages.Call(this, "Awake");
		}

		internal void CallEnable()
		{
			if (awoken)
			{
				Messages.Call(this, "OnEnable");
			}
		}

		internal void CallDisable()
		{
			if (awoken)
			{
				Messages.Call(this, "OnDisable");
			}
		}

		internal void CallStart()
		{
			started = true;
			object result = Messages.CallWithResult(this, "Start");
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
			{
				StartCoroutine(routine);
			}
		}

		internal void CallDestroy()
		{
			if (awoken)
			{
				Messages.Call(this, "OnDestroy");
			}
		}
	}
}
