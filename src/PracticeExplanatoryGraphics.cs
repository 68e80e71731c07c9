/*
 * Holds scene references for the practice tip overlay: court quadrant sprites, one graphic per
 * drill variant, a court marking and a fade. PracticeGameView activates the graphic for the
 * current drill and sets fadeTransition on it. The four setter methods point the heartbeat effect
 * at a chosen quadrant sprite.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class PracticeExplanatoryGraphics : MonoBehaviour
{
	public GameObject farLeftQuad;
    public GameObject farRightQuad;
    public GameObject nearHalfLeftQuad;
    public GameObject nearHalfRightQuad;
    public GameObject nearLeftQuad;
    public GameObject nearRightQuad;

    public GameObject courtMarking;

    public GameObject practiceTiming1;
    public GameObject practiceTiming2;
    public GameObject practicePlacement1;
    public GameObject practicePlacement2;
    public GameObject practicePlacement3;
    public GameObject practicePlacement5;
    public GameObject practiceService1;
    public GameObject practiceService2;
    public GameObject practiceService3;

    public CourtQuadHeartbeat courtQuadHeartbeat;
    public CourtQuadHeartBeatSystem courtQuadHeartBeatSystem;
    /// <summary>
    /// Assigned at runtime by PracticeGameView.createTip, which adds the component to whichever tip
    /// graphic it activates.
    /// </summary>
    public FadeTransition fadeTransition;

    public virtual void setFarLeftQuadAsTarget()
    {
        // Each setter stops the current beat before swapping the sprite, and none of them restarts
        // it.
        courtQuadHeartbeat.stopBeat();
        courtQuadHeartbeat.image = farLeftQuad.GetComponent<tk2dSprite>();
    }

    public virtual void setFarRightQuadAsTarget()
    {
        courtQuadHeartbeat.stopBeat();
        courtQuadHeartbeat.image = farRightQuad.GetComponent<tk2dSprite>();
    }

    public virtual void setNearLeftQuadAsTarget()
    {
        courtQuadHeartbeat.stopBeat();
        courtQuadHeartbeat.image = nearLeftQuad.GetComponent<tk2dSprite>();
    }

    public virtual void setNearRightQuadAsTarget()
    {
        courtQuadHeartbeat.stopBeat();
        courtQuadHeartbeat.image = nearRightQuad.GetComponent<tk2dSprite>();
    }
}
