/*
 * Calls a method by name later, after a delay in unscaled time (so it survives timeScale 0) or
 * after a number of frames.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class InvokeExtensions
{
	/// <summary>
	/// Each delayed call runs as a coroutine on pTarget itself, so deactivating or destroying
	/// pTarget's GameObject drops any call still waiting.
	/// </summary>
	public static void InvokeFF(this MonoBehaviour pTarget, string pMethodName, float pDelaySeconds, params object[] pArgs)
	{
		pTarget.StartCoroutine(_InvokeAfterSeconds(pTarget, pMethodName, pDelaySeconds, pArgs));
	}

	public static void InvokeFrameFF(this MonoBehaviour pTarget, string pMethodName, int pFrames, params object[] pArgs)
	{
		pTarget.StartCoroutine(_InvokeAfterFrames(pTarget, pMethodName, pFrames, pArgs));
	}

	static IEnumerator _InvokeAfterSeconds(MonoBehaviour pTarget, string pMethodName, float pDelaySeconds, object[] pArgs)
	{
		yield return new WaitForSecondsRealtime(pDelaySeconds);
		_Call(pTarget, pMethodName, pArgs);
	}

	/// <summary>
	/// With pFrames 2 the loop yields twice and the call runs two frames later; with 0 or less it
	/// runs before StartCoroutine returns.
	/// </summary>
	static IEnumerator _InvokeAfterFrames(MonoBehaviour pTarget, string pMethodName, int pFrames, object[] pArgs)
	{
		for (int i = 0; i < pFrames; i++)
		{
			yield return null;
		}
		_Call(pTarget, pMethodName, pArgs);
	}

	/// <summary>
	/// Only instance methods, public or not, are found; pArgs must match the parameters, an
	/// overloaded name throws AmbiguousMatchException, and an unknown one leaves GetMethod null.
	/// </summary>
	static void _Call(MonoBehaviour pTarget, string pMethodName, object[] pArgs)
	{
		pTarget.GetType().GetMethod(pMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(pTarget, pArgs);
	}
}
