/*
 * A coroutine helper that counts a text label from one number to another over a set time.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LabelAnimation : MonoBehaviour
{
	/// <summary>
	/// Each frame it adds deltaTime and writes "heading value", truncating the interpolated value.
	/// Lerp clamps its fraction, so the last frame shows end. A duration of 0 or less writes
	/// nothing.
	/// </summary>
	public static IEnumerator CountTo(int start, int end, float duration, tk2dTextMesh label, string heading)
	{
		float elapsedTime = 0;
		
		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			int labelValue = (int)Mathf.Lerp(start, end, elapsedTime / duration);
			label.text = string.Format("{0} {1}", heading, labelValue.ToString());
	        yield return null;
		}
	}
}
