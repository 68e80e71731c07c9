/*
 * Holds a second set of signals, mostly match-level outcomes such as exits, forfeits, ace and
 * winner hits, score changes and scorecard visibility. The constructor creates them with their
 * payload types, and removeAll clears them all. MessageBus has its own replay signal: the practice
 * creator subscribes HUD refreshes to this one's replay, and entity resets to the bus's.
 */
using UnityEngine;

[System.Serializable]
public class Messenger{
    public Signal2 exitMatch;              //(bool isExit, bool isReplayMatch)
    public Signal0 matchForfeit;
    public Signal1 matchForfeitDialogue;    //(isShowing:bool)
    public Signal1 changedVolume;           //(newVolume:double)
	public Signal2 aceHit;			        //(hitterConfig, opponentConfig)
	public Signal2 winnerHit;		        //(hitterConfig, opponentConfig)
    public Signal0 resuming;
    public Signal1 switchedControl;         //(int newPlayerNumber)
    public Signal0 scoreChanged;
    public Signal0 matchStarted;
    public Signal2 matchFinished;           //(won:bool, forfeit:bool)
    public Signal0 scorecardShowing;
    public Signal0 scorecardHiding;
    public Signal1 courtLoaded;             //(courtBgCreator)
    public Signal0 replay;

    /// <summary>
    /// Each signal gets its payload types in argument order; matchFinished, for example, takes two
    /// bools.
    /// </summary>
    public Messenger() {
        exitMatch = new Signal2(typeof(bool), typeof(bool));
        matchForfeit = new Signal0();
        matchForfeitDialogue = new Signal1(typeof(bool));
        changedVolume = new Signal1(typeof(double));
        aceHit = new Signal2(typeof(PlayerConfig), typeof(PlayerConfig));
        winnerHit = new Signal2(typeof(PlayerConfig), typeof(PlayerConfig));
        resuming = new Signal0();
        switchedControl = new Signal1(typeof(int));
        scoreChanged = new Signal0();
        matchStarted = new Signal0();
        matchFinished = new Signal2(typeof(bool), typeof(bool));
        scorecardShowing = new Signal0();
        scorecardHiding = new Signal0();
        courtLoaded = new Signal1(typeof(CourtBackgroundCreator));
        replay = new Signal0 ();
    }
    
    /// <summary>
    /// Clears the same fifteen signals the constructor creates, so a new field needs an entry in
    /// both places.
    /// </summary>
    public virtual void removeAll() {
        exitMatch.removeAll();
        matchForfeit.removeAll();
        matchForfeitDialogue.removeAll();
        changedVolume.removeAll();
        aceHit.removeAll();
        winnerHit.removeAll();
        resuming.removeAll();
        switchedControl.removeAll();
        scoreChanged.removeAll();
        matchStarted.removeAll ();
        matchFinished.removeAll();
        scorecardShowing.removeAll();
        scorecardHiding.removeAll();
        courtLoaded.removeAll();
        replay.removeAll();
    }
}
