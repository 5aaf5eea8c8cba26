/*
 * Coroutine that, once started with StartCoroutine, waits the given scaled-time seconds and then
 * calls the action.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

	public class DelayToInvoke : MonoBehaviour
	{
		
		
		public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
		{

			yield return new WaitForSeconds(delaySeconds);

			action();
		}
	}
