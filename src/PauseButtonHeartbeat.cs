using System;
using UnityEngine;

/// <summary>
/// Marks the pulsing highlight drawn behind the pause button.
/// </summary>
[Serializable]
public class PauseButtonHeartbeat : MonoBehaviour
{
}
