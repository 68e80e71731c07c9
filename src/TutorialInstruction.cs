using System;
using UnityEngine;

/// <summary>
/// The instruction panel of the tutorial overlay.
/// </summary>
[Serializable]
public class TutorialInstruction : MonoBehaviour
{
}
