/*
 * Unity component that keeps a FinishBase outcome object as a field.
 */
using System;
using UnityEngine;

[Serializable]
public class FinishComponentWrapper : MonoBehaviour
{
	public FinishBase finish;
	
	public FinishComponentWrapper() {}
}
