/*
 * Gathers the game's collision, scoring, match-flow, practice, pause, display and input signals
 * into one serializable object whose public fields other code subscribes to. The constructor
 * creates each signal with the runtime types of its payload, in argument order. Signals built with
 * no types, such as hitNet or replay, carry no arguments. removeAll calls removeAll on each of the
 * same signals, so the whole bus is cleared with one call. The practice entity creator, for one,
 * adds handlers to fields such as forceHitNet, preparePoint, bounce, hitBall, replay, pause and
 * resume.
 */
using UnityEngine;

[System.Serializable]
public class MessageBus{
    //collision
    public Signal3 bounce;              //(Point3d, playerBounced, bool onGround)
    public Signal0 hitNet;
    public Signal0 hitNetAndOver;
    public Signal0 outOfBounds;
    /// <summary>
    /// Carries one bool payload, per the constructor.
    /// </summary>
    public Signal1 hitBall;
    public Signal0 missBall;

    //game
    public Signal1 notifyMessage;         //(string)
    /// <summary>
    /// Typed int, int, bool in the constructor, so both scores travel as whole numbers.
    /// </summary>
    public Signal3 notifyScore;            //(played1, player2, clearMessages:bool)
    /// <summary>
    /// Carries one int payload.
    /// </summary>
    public Signal1 notifyDeuces;
    public Signal0 serveLost;
    
    public Signal0 preparePoint;
    public Signal0 startPoint;
    public Signal0 stopPoint;
    
    public Signal0 pointComplete;
    public Signal0 gameComplete;
    
    public Signal0 startMatch;
    public Signal0 restartMatch;
    public Signal0 matchComplete;
    public Signal0 showMatchOver;
    
    public Signal0 partialCleanup;
    public Signal0 exitMatch;
    public Signal0 forfeitMatch;
    
    public Signal0 practiceComplete;
    public Signal0 forceHitNet;
    public Signal0 incrementPracticeScore;
	public Signal0 resetPracticeScore;
    public Signal0 decrementPracticeAttempt;

    public Signal0 replay;
    
    //mechanics
    public Signal0 pause;
    public Signal0 resume;
    
    //display
    public Signal0 blurCourt;
    public Signal0 unBlurCourt;
    public Signal1 changeEnds;           //(bool isSwitchSidesComplete)
    public Signal0 changeEndsNow;
    public Signal0 showScorecard;
    public Signal0 hideScorecardComplete;
    
    //inputs
    public Signal0 togglePause;
    public Signal0 backButton;
    public Signal0 soundOff;
    public Signal0 soundOn;
    public Signal1 switchControl;        //(int newPlayerNum (eg 1/2, not array indexed 0/1))

    /// <summary>
    /// Each signal receives its payload types here. A signal added to the class needs a line here
    /// and a matching line in removeAll, or it is never created or never cleared.
    /// </summary>
    public MessageBus() {
        bounce = new Signal3(typeof(Point3d), typeof(int), typeof(bool));
        hitNet = new Signal0();
        hitNetAndOver = new Signal0();
        outOfBounds = new Signal0();
        hitBall = new Signal1(typeof(bool));
        missBall = new Signal0();
        
        notifyMessage = new Signal1(typeof(string));
        notifyScore = new Signal3(typeof(int), typeof(int), typeof(bool));
        notifyDeuces = new Signal1(typeof(int));
        serveLost = new Signal0();
        
        preparePoint = new Signal0();
        startPoint = new Signal0();
        stopPoint = new Signal0();
        
        pointComplete = new Signal0();
        gameComplete = new Signal0();
        
        startMatch = new Signal0();
        restartMatch = new Signal0();
        matchComplete = new Signal0();
        showMatchOver = new Signal0();
        
        partialCleanup = new Signal0();
        exitMatch = new Signal0();
        forfeitMatch = new Signal0();
        
        practiceComplete = new Signal0();
        forceHitNet = new Signal0();
        incrementPracticeScore = new Signal0();
		resetPracticeScore = new Signal0();
        decrementPracticeAttempt = new Signal0();

        replay = new Signal0();
        
        pause = new Signal0();
        resume = new Signal0();
        
        blurCourt = new Signal0();
        unBlurCourt = new Signal0();
        changeEnds = new Signal1(typeof(bool));
        changeEndsNow = new Signal0();
        showScorecard = new Signal0();
        hideScorecardComplete = new Signal0();
        
        togglePause = new Signal0();
        backButton = new Signal0();
        soundOff = new Signal0();
        soundOn = new Signal0();
        switchControl = new Signal1(typeof(int));
    }
    
    /// <summary>
    /// Covers all forty-one signals the constructor makes, grouped in a slightly different order:
    /// pause and resume come before the practice signals. Being virtual, a subclass can override
    /// it.
    /// </summary>
    public virtual void removeAll() {
        bounce.removeAll();
        hitNet.removeAll();
        hitNetAndOver.removeAll();
        outOfBounds.removeAll();
        hitBall.removeAll();
        missBall.removeAll();
        
        notifyMessage.removeAll();
        notifyScore.removeAll();
        notifyDeuces.removeAll();
        serveLost.removeAll();
        
        preparePoint.removeAll();
        startPoint.removeAll();
        stopPoint.removeAll();
        
        pointComplete.removeAll();
        gameComplete.removeAll();
        
        startMatch.removeAll();
        restartMatch.removeAll();
        matchComplete.removeAll();
        showMatchOver.removeAll();
        
        partialCleanup.removeAll();
        exitMatch.removeAll();
        forfeitMatch.removeAll();
        
        pause.removeAll();
        resume.removeAll();
        
        practiceComplete.removeAll ();
        forceHitNet.removeAll ();
        incrementPracticeScore.removeAll();
		resetPracticeScore.removeAll();
        decrementPracticeAttempt.removeAll ();
        replay.removeAll();
        
        blurCourt.removeAll();
        unBlurCourt.removeAll();
        changeEnds.removeAll();
        changeEndsNow.removeAll();
        showScorecard.removeAll();
        hideScorecardComplete.removeAll();
        
        togglePause.removeAll();
        backButton.removeAll();
        soundOff.removeAll();
        soundOn.removeAll();
        switchControl.removeAll();
    }
}
