using System;
using UnityEngine;

[System.Serializable]
public class RacquetComponent : MonoBehaviour
{
	public Racquet racquet;
	public RacquetComponent() {}
}
