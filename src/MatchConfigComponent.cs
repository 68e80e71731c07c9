/*
 * Unity component holding a MatchConfig, which is created with defaults when the component is
 * constructed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MatchConfigComponent : MonoBehaviour
{
	public MatchConfig matchConfig;
	public MatchConfigComponent() {
		matchConfig = new MatchConfig();
	}
}
