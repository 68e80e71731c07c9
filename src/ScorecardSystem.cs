using System;
using UnityEngine;

/// <summary>
/// The pause card on the scorecard entity. A pause request (togglePause or showScorecard, see
/// Scorecard) shows the card with the score so far, fading in over Scorecard.scorecardTransitionTime,
/// pauses the match, blurs the court and detaches the control; continue (or the back button's
/// removeScorecard, or togglePause again) fades it out, resumes, unblurs and attaches the control.
/// The sound buttons turn the sound off and on (soundOff, soundOn, messenger.changedVolume). The
/// forfeit button opens the forfeit dialogue (messenger.matchForfeitDialogue): yes forfeits the match
/// (forfeitMatch) and takes the card away, no or Scorecard.forfeitCancelled closes the dialogue.
/// </summary>
[Serializable]
public class ScorecardSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Messenger messenger;
	private UserControl control;
	private bool paused;

	private Scorecard scorecard
	{
		get { return GetComponent<Scorecard>(); }
	}

	public virtual void setMessageBus(MessageBus messageBus)
	{
		this.messageBus = messageBus;
		Scorecard scorecard = this.scorecard;
		scorecard.continueBtn.OnClick += resume;
		scorecard.soundOnBtn.OnClick += soundOff;
		scorecard.soundOffBtn.OnClick += soundOn;
		scorecard.forfeitBtn.OnClick += showForfeit;
		scorecard.forfeitYes.OnClick += forfeit;
		scorecard.forfeitNo.OnClick += hideForfeit;
	}

	public virtual void setMessenger(Messenger messenger)
	{
		this.messenger = messenger;
	}

	public virtual void setControl(UserControl control)
	{
		this.control = control;
	}

	/// <summary>
	/// Shows the card at once, as paused; the caller pauses the match and blurs the court.
	/// </summary>
	public virtual void pauseInstantaneously()
	{
		show();
		scorecard.container.alpha = 1;
	}

	private void show()
	{
		Scorecard scorecard = this.scorecard;
		paused = true;
		scorecard.pauseToggled = true;
		ScorecardDisplay card = scorecard.container.card.GetComponent<ScorecardDisplay>();
		Participants participants = (Participants)FindObjectOfType(typeof(Participants));
		MatchConfig config = GetComponent<MatchConfigComponent>().matchConfig;
		if (card && participants) card.setScore(participants, config.gameModeLogoName, config.gameType.scoreType);
		GetComponent<STDisplay>().visible = true;
		if (control != null) control.detach();
	}

	private void pause()
	{
		show();
		messageBus.pause.dispatch();
		messageBus.blurCourt.dispatch();
	}

	private void resume()
	{
		if (!paused) return;
		hide();
		if (control != null) control.attach();
		messageBus.resume.dispatch();
		messageBus.unBlurCourt.dispatch();
	}

	private void hide()
	{
		hideForfeit();
		paused = false;
		scorecard.pauseToggled = false;
	}

	private void soundOff()
	{
		Scorecard scorecard = this.scorecard;
		scorecard.soundOnBtn.gameObject.SetActive(false);
		scorecard.soundOffBtn.gameObject.SetActive(true);
		messageBus.soundOff.dispatch();
		messenger.changedVolume.dispatch(0.0);
	}

	private void soundOn()
	{
		Scorecard scorecard = this.scorecard;
		scorecard.soundOnBtn.gameObject.SetActive(true);
		scorecard.soundOffBtn.gameObject.SetActive(false);
		double volume = GetComponent<MatchConfigComponent>().matchConfig.initialVolume;
		messageBus.soundOn.dispatch();
		messenger.changedVolume.dispatch(volume > 0 ? volume : 1.0);
	}

	private void showForfeit()
	{
		scorecard.forfeitDialogue.show();
		messenger.matchForfeitDialogue.dispatch(true);
	}

	private void hideForfeit()
	{
		ForfeitDialogue dialogue = scorecard.forfeitDialogue;
		if (!dialogue || !dialogue.gameObject.activeSelf) return;
		dialogue.hide();
		messenger.matchForfeitDialogue.dispatch(false);
	}

	private void forfeit()
	{
		hide();
		messageBus.forfeitMatch.dispatch();
	}

	public virtual void Update()
	{
		Scorecard scorecard = this.scorecard;
		if (scorecard.showRequested)
		{
			scorecard.showRequested = false;
			if (!paused) pause();
		}
		if (scorecard.pauseToggled != paused)
		{
			if (scorecard.pauseToggled) pause();
			else resume();
		}
		if (scorecard.forfeitCancelled)
		{
			scorecard.forfeitCancelled = false;
			hideForfeit();
		}
		if (scorecard.container.removing)
		{
			scorecard.container.removing = false;
			resume();
		}
		float target = paused ? 1 : 0;
		float alpha = scorecard.container.alpha;
		if (alpha == target) return;
		float step = (float)(Time.deltaTime / Scorecard.scorecardTransitionTime);
		scorecard.container.alpha = Math.Abs(target - alpha) <= step ? target : alpha + Math.Sign(target - alpha) * step;
		if (scorecard.container.alpha == 0)
		{
			GetComponent<STDisplay>().visible = false;
			messageBus.hideScorecardComplete.dispatch();
		}
	}
}
