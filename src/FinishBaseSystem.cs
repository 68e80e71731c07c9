using System;
using System.Collections.Generic;
using ICallable = Boo.Lang.ICallable;
using UnityEngine;

/// <summary>
/// Plays the end of a match as a timed sequence (endStates). While enabled, timer counts seconds;
/// each state starts once the timer reaches its time: a state runs once on starting, and a
/// continuous one again every frame until the next state starts, given the node and the seconds
/// since its start (a state passed over within one frame still runs, once). skipToScorecard moves
/// the timer forward to scorecardTime. The default last state (waitAtEnd) shows the score card,
/// lets its continue button leave the match (continueButtonCallback, exit: messageBus.exitMatch)
/// unless a promotion takes that part, offers sharing the result and releases the court
/// (partialCleanup). replayMatch plays the match again (messageBus.replay).
/// </summary>
[Serializable]
public class FinishBaseSystem : MonoBehaviour
{
	protected FinishBaseNode node;
	protected List<SequenceState> endStates = new List<SequenceState>();
	protected double timer;
	protected double scorecardTime;
	protected ScorecardDisplay scorecard;
	protected tk2dUIItem continueToScorecard;
	protected tk2dUIItem continueToMatchExit;
	protected bool showPromotionAd;
	protected StoreManager storeManager;
	protected MessageBus messageBus;
	protected Messenger messenger;
	private int started = -1;

	public virtual void Awake()
	{
	}

	public virtual void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
	{
		this.storeManager = storeManager;
		this.messageBus = messageBus;
		this.messenger = messenger;
	}

	public virtual void init(MessageBus messageBus)
	{
		this.messageBus = messageBus;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		int current = -1;
		while (current + 1 < endStates.Count && endStates[current + 1].time <= timer) current++;
		for (int state = started + 1; state <= current; state++)
		{
			double end = state < current ? endStates[state + 1].time : timer;
			run(endStates[state], end - endStates[state].time);
		}
		if (current >= 0 && current == started && endStates[current].continuous) run(endStates[current], timer - endStates[current].time);
		started = Math.Max(started, current);
	}

	private void run(SequenceState state, double elapsed)
	{
		state.func.Call(new object[] { node, elapsed });
	}

	protected virtual void exit()
	{
		messageBus.exitMatch.dispatch();
	}

	protected virtual void replay()
	{
		replayMatch();
	}

	protected void replayMatch()
	{
		messageBus.replay.dispatch();
	}

	/// <summary>
	/// Only forward, so a late press does not play earlier states again.
	/// </summary>
	protected void skipToScorecard()
	{
		if (timer < scorecardTime) timer = scorecardTime;
	}

	protected virtual void exitOrSkipToLevelProgress()
	{
		exit();
	}

	protected virtual void waitAtEnd(FinishTrainingNode node, double time)
	{
		waitAtEnd((FinishBaseNode)node, time);
	}

	protected virtual void waitAtEnd(FinishBaseNode node, double time)
	{
		scorecard.alpha = 1;
		if (!showPromotionAd) scorecard.continueButton.OnClick += continueClicked;
		scorecard.facebookButton.OnClick += facbookButtonClicked;
		scorecard.twitterButton.OnClick += twitterButtonClicked;
		messageBus.partialCleanup.dispatch();
	}

	private void continueClicked()
	{
		scorecard.continueButton.OnClick -= continueClicked;
		continueButtonCallback.Call(new object[0]);
	}

	/// <summary>
	/// Shows the sharing buttons on the score card.
	/// </summary>
	protected void showBragging(FinishBaseNode node, double time)
	{
		scorecard.facebookButton.gameObject.SetActive(true);
		scorecard.twitterButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Posts a picture of the result with the match's brag message ("bragMessage" + matchType +
	/// "Facebook").
	/// </summary>
	protected void facbookButtonClicked()
	{
		if (!storeManager.facebookService.canPostScreenshotToFB()) return;
		storeManager.facebookService.postScreenshotToFB(formattedLocalizationStr(StringsStore.Get("bragMessage" + matchType + "Facebook")), AppConfig.bragUrl, gameObject.name, "screenshotPosted");
		logShare("FB_share_match");
	}

	protected void twitterButtonClicked()
	{
		if (!storeManager.twitterService.canPostScreenshotToTwitter()) return;
		storeManager.twitterService.postScreenshotToTwitter(formattedLocalizationStr(StringsStore.Get("bragMessage" + matchType + "Twitter")), AppConfig.bragUrl, gameObject.name, "screenshotPosted");
		logShare("Twitter_share_match");
	}

	private void logShare(string eventName)
	{
		System.Collections.Hashtable parameters = new System.Collections.Hashtable();
		parameters.Add("Result", won ? "win" : "lose");
		parameters.Add("Game Mode", flurryGameMode);
		FlurryManager.logEvent(eventName, parameters);
	}

	public virtual void dispose()
	{
		if (scorecard) Destroy(scorecard.gameObject);
		endStates.Clear();
	}

	protected virtual bool won
	{
		get { return false; }
	}

	protected virtual string matchType
	{
		get { return string.Empty; }
	}

	protected virtual string flurryGameMode
	{
		get { return string.Empty; }
	}

	protected virtual string formattedLocalizationStr(string localizedText)
	{
		return localizedText;
	}

	protected virtual ICallable continueButtonCallback
	{
		get { return new CallableDelegate(new Action(exit)); }
	}
}
