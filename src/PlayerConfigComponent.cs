/*
 * Unity component holding a PlayerConfig reference, which is null until something assigns it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerConfigComponent : MonoBehaviour
{
	public PlayerConfig playerConfig;

	public PlayerConfigComponent() { }
}
