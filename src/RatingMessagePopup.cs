/*
 * Shows a rate-the-app prompt from the current coach to the player. Its yes/no first page switches
 * to either a store-rating page or a feedback page. create builds the popup from a resource, fills
 * the header and calls start to hook the buttons. Unity's Start later adds one to a shown-count in
 * the settings store. Every exit path goes through closePopup, which notifies closing listeners,
 * unhooks the buttons, clears the signal and destroys the object.
 */
using UnityEngine;
using System;
[System.Serializable]
public class RatingMessagePopup : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Dispatched from closePopup just before dispose removes its listeners and sets it to null.
	/// </summary>
	public Signal0 closing = new Signal0();
	public CCText fromText;
	public tk2dTextMesh toText;
	public CCText subjectText;
	public CCText messageText1;
	public CCText messageText2;
	public tk2dUIItem feedbackButton;
	public tk2dUIItem rateNowButton;
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public tk2dUIItem closeButton;
	public PopUp popUp;
	public App app;
	/// <summary>
	/// The app argument is stored, but the account and coach are read through App.Instance(). The
	/// recipient line is the first and last name joined by a space when lastName is non-null, and
	/// displayName otherwise.
	/// </summary>
	public static RatingMessagePopup create(App app)
	{
		PlayerAccount account = App.Instance().storeManager.accountStore.playerAccount;
		RatingMessagePopup ratingPopup = (RatingMessagePopup)STUtils.createObject("Components/RatingMessagePopup",typeof(RatingMessagePopup));
		ratingPopup.app = app;
		ratingPopup.popUp = (PopUp)STUtils.AddComponentIfNotAdded(ratingPopup.gameObject,typeof(PopUp));
		ratingPopup.popUp.intensity = 3;
		ratingPopup.fromText.Text = App.Instance().storeManager.coachService.getCurrentCoach().name;
		ratingPopup.toText.text = account.lastName != null ? System.String.Format("{0} {1}",account.firstName,account.lastName) : account.displayName ;
		ratingPopup.popUp.show();
		ratingPopup.start();
		return ratingPopup;
	}
	public virtual void Awake()
	{
		if(app == null ) app = App.Instance();
	}
	public virtual void Start()
	{
		// Reads, adds one and writes back, so the stored value counts each time the prompt has
		// started.
		double timesRatingShown = app.storeManager.settingsStore.retrieve("timesRatingShown");
		timesRatingShown +=1 ;
		app.storeManager.settingsStore.store("timesRatingShown",timesRatingShown);
	}
	/// <summary>
	/// This lowercase start is the button wiring called from create and is separate from Unity's
	/// Start; stop must remove the same five handlers.
	/// </summary>
	public virtual void start()
	{
		feedbackButton.OnClick += feedbackButtonPressed;
		rateNowButton.OnClick += rateNowButtonPressed;
		yesButton.OnClick += yesButtonPressed;
		noButton.OnClick += noButtonPressed;
		closeButton.OnClick += closePopup;
	}
	public virtual void stop()
	{
		feedbackButton.OnClick -= feedbackButtonPressed;
		rateNowButton.OnClick -= rateNowButtonPressed;
		yesButton.OnClick -= yesButtonPressed;
		noButton.OnClick -= noButtonPressed;
		closeButton.OnClick -= closePopup;
	}
	public virtual void feedbackButtonPressed()
	{
		app.openFeedbackEmailUI();
		closePopup();
	}
	public virtual void rateNowButtonPressed()
	{
		// The rating is marked complete before the app leaves for the store.
		app.storeManager.settingsStore.store("ratingComplete",1);
		app.openAppStore();
		closePopup();

	}
	public virtual void yesButtonPressed()
	{
		// Yes swaps the two question buttons for the rate-now button and loads the second-page
		// texts; the popup stays open.
		rateNowButton.gameObject.SetActive(true);
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);

		subjectText.Text = StringsStore.Get("ratePromptSubject2");
		messageText1.Text = StringsStore.Get("ratePromptMessage4");
		messageText2.Text = StringsStore.Get("ratePromptMessage5");
	}

	public virtual void noButtonPressed()
	{
		// No swaps the question buttons for the feedback button and loads the feedback texts
		// instead.
		feedbackButton.gameObject.SetActive(true);
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);

		subjectText.Text = StringsStore.Get("feedback");
		messageText1.Text = StringsStore.Get("ratePromptMessage2");
		messageText2.Text = StringsStore.Get("ratePromptMessage3");
	}
	public virtual void dispose()
	{
		closing.removeAll();
		closing = null;
	}
	public virtual void closePopup()
	{
		// closing is dispatched first because dispose removes its listeners and sets it to null;
		// the buttons are unhooked before the object is destroyed.
		closing.dispatch();
		stop();
		dispose();
		popUp.hide();
		Destroy(gameObject);
	}
}
