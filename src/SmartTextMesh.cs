using System;
using UnityEngine;

/// <summary>
/// A text label component, the text counterpart of SmartSprite.
/// </summary>
[Serializable]
public class SmartTextMesh : MonoBehaviour
{
}
