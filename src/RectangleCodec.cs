/*
 * A MonoBehaviour with no members, which adds no behaviour of its own.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RectangleCodec : MonoBehaviour
{
}
