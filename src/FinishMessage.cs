using System;
using UnityEngine;

/// <summary>
/// The end-of-match message: a headline and a line under it, a character model, and the buttons that
/// go on to the score card or leave the match. Each part fades with its own AlphaChannel.
/// </summary>
[Serializable]
public class FinishMessage : MonoBehaviour
{
	public CCText messageText;
	public CCText subMessageText;
	public AlphaChannel messageAlpha;
	public AlphaChannel subMessageAlpha;
	public AlphaChannel buttonsAlpha;
	public AlphaChannel personAlpha;
	public tk2dUIItem continueToScorecard;
	public tk2dUIItem continueToMatchExit;
	public CCText continueToScorecardText;
	private Component _person;

	public static FinishMessage create()
	{
		FinishMessage finishMessage = new GameObject("FinishMessage").AddComponent<FinishMessage>();
		finishMessage.messageText = finishMessage.part<CCText>("Message", finishMessage.transform);
		finishMessage.messageAlpha = finishMessage.messageText.gameObject.AddComponent<AlphaChannel>();
		finishMessage.subMessageText = finishMessage.part<CCText>("SubMessage", finishMessage.transform);
		finishMessage.subMessageAlpha = finishMessage.subMessageText.gameObject.AddComponent<AlphaChannel>();
		finishMessage.buttonsAlpha = finishMessage.part<AlphaChannel>("Buttons", finishMessage.transform);
		finishMessage.continueToScorecard = finishMessage.part<tk2dUIItem>("ContinueToScorecard", finishMessage.buttonsAlpha.transform);
		finishMessage.continueToScorecardText = finishMessage.part<CCText>("Text", finishMessage.continueToScorecard.transform);
		finishMessage.continueToMatchExit = finishMessage.part<tk2dUIItem>("ContinueToMatchExit", finishMessage.buttonsAlpha.transform);
		finishMessage.personAlpha = finishMessage.part<AlphaChannel>("Person", finishMessage.transform);
		return finishMessage;
	}

	private T part<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public virtual object message
	{
		get { return messageText.Text; }
		set { messageText.Text = Convert.ToString(value); }
	}

	public virtual object subMessage
	{
		get { return subMessageText.Text; }
		set { subMessageText.Text = Convert.ToString(value); }
	}

	/// <summary>
	/// The character model shown with the message; it fades with personAlpha.
	/// </summary>
	public virtual Component person
	{
		get { return _person; }
		set
		{
			_person = value;
			STUtils.AddChild(personAlpha, value);
			personAlpha.refresh();
		}
	}
}
