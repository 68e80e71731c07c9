using System;
using UnityEngine;

/// <summary>
/// The scoreboard: names, points, games and sets of both players, a marker on the server, and a
/// drawer that shows the last serve's speed (drawerText) for drawerCountdown seconds unless
/// hideDrawer. checkForBreak marks a game that may end in a break of serve.
/// </summary>
[Serializable]
public class Scoreboard : MonoBehaviour
{
	public bool hideDrawer;
	public double drawerCountdown;
	public bool shownServeSpeed;
	public bool checkForBreak;
	public tk2dTextMesh name1;
	public tk2dTextMesh points1;
	public tk2dTextMesh games1;
	public tk2dTextMesh sets1;
	public tk2dSprite server1;
	public tk2dTextMesh name2;
	public tk2dTextMesh points2;
	public tk2dTextMesh games2;
	public tk2dTextMesh sets2;
	public tk2dSprite server2;
	public tk2dTextMesh drawerText;
}
