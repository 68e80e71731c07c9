/*
 * Shows an in-game message with sender, recipient and body, plus one action button whose label and
 * effect come from the action string. The action is compared against EmailActions names. Store
 * actions open the matching sidebar menu; the others push a scene, start a match, or request a
 * reward video. The action and close buttons both end by hiding and destroying the popup, and
 * closing a watch message also clears the app's reward video coach flag.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class EmailMessagePopup : MonoBehaviour
{
	public tk2dTextMesh fromText;
	public tk2dTextMesh toText;
	public CCText messageText;
	public tk2dUIItem actionButton;
	public CCText actionButtonText;
	public tk2dUIItem closeButton;
	
	public PopUp popUp;
	
	/// <summary>
	/// Name of an EmailActions value, or null for a plain message; a name that matches no branch
	/// behaves like null.
	/// </summary>
	public string action;
	
	[NonSerialized]
	public static float depth = -65;
	
	static public EmailMessagePopup create(string emailFrom, string emailTo, string message, string emailAction)
	{
		EmailMessagePopup popup = (EmailMessagePopup)STUtils.createObject("Components/EmailMessagePopup", typeof(EmailMessagePopup));
		popup.popUp = (PopUp)STUtils.AddComponentIfNotAdded(popup.gameObject, typeof(PopUp));
		popup.popUp.intensity = 3;
		popup.fromText.text = emailFrom;
		popup.toText.text = emailTo;
		popup.messageText.Text = message;
		popup.action = emailAction;

		// These are StringsStore keys, not visible text. "ok" is used when the action is null or
		// matches no known name.
		var buttonLabel = "ok";
		if (popup.action != null){
			if (popup.action.Equals(EmailActions.COACH.ToString()) || popup.action.Equals(EmailActions.ENERGY_STORE.ToString()) || popup.action.Equals(EmailActions.RACQUET_STORE.ToString()) || popup.action.Equals(EmailActions.SHOE_STORE.ToString()))
			{
				buttonLabel = "buyNow";
			}else if (popup.action.Equals(EmailActions.RANKINGS.ToString())){
				buttonLabel = "rankingTableTitle";
			} else if (popup.action.Equals(EmailActions.SCHEDULE.ToString())){
				buttonLabel = "schedule";
			} else if (popup.action.Equals(EmailActions.TRAINING.ToString()) || popup.action.Equals(EmailActions.PLAY.ToString())){
				buttonLabel = "play";
			} else if (popup.action.Equals(EmailActions.LOGIN.ToString())){
				buttonLabel = "login";
			} else if (popup.action.Equals(EmailActions.WATCH.ToString())){
				buttonLabel = "watch";
			}
		}

		popup.actionButtonText.Text = StringsStore.Get(buttonLabel);
		
		//Depth offsetting so that it overlapse on istelf.
		Vector3 localPos = popup.transform.localPosition;
		localPos.z = EmailMessagePopup.depth;
		popup.transform.localPosition = localPos;
		depth += 0.01f;
		
		popup.popUp.show();
		// The buttons are wired in start, not in Unity's Start, so they respond only when the
		// popup is built through create.
		popup.start();
		return popup;
	}
	
	public virtual void start()
	{
		this.actionButton.OnClick+= actionButtonPressed;
		this.closeButton.OnClick+= closeButtonClicked;
	}

	public virtual void stop()
	{
		this.actionButton.OnClick -= actionButtonPressed;
		this.closeButton.OnClick -= closeButtonClicked;
	}
	
	public virtual void actionButtonPressed() {
		// Sidebar actions look up a MenuSideBar in the scene and do nothing if there is none; the
		// popup still closes afterwards.
		if (this.action != null){
			var sidebar = null as MenuSideBar;
			if (this.action.Equals(EmailActions.COACH.ToString())){
				sidebar = FindObjectOfType<MenuSideBar>();
				if(sidebar != null)
					sidebar.openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Coach);
			}else if (this.action.Equals(EmailActions.ENERGY_STORE.ToString())){
				sidebar = FindObjectOfType<MenuSideBar>();
				if(sidebar != null)
					sidebar.openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink);
			}else if (this.action.Equals(EmailActions.RACQUET_STORE.ToString())){
				sidebar = FindObjectOfType<MenuSideBar>();
				if(sidebar != null)
					sidebar.openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Racquet);
			}else if (this.action.Equals(EmailActions.SHOE_STORE.ToString())){
				sidebar = FindObjectOfType<MenuSideBar>();
				if(sidebar != null)
					sidebar.openSideBarWithMenu(MenuSideBar.OpenSideBarWithMenuOptions.Shoe);
			}else if (this.action.Equals(EmailActions.RANKINGS.ToString())){
				App.Instance().pushView("RankingScene");
			} else if (this.action.Equals(EmailActions.SCHEDULE.ToString())){
				App.Instance().pushView("TourScheduleMenu");
			} else if (this.action.Equals(EmailActions.TRAINING.ToString())){
				var mainMenu = FindObjectOfType<MainMenu>();
				if(mainMenu != null)
					mainMenu.playCurrentTrainingMatch();
			} else if (this.action.Equals(EmailActions.PLAY.ToString())){
				var mainMenu = FindObjectOfType<MainMenu>();
				if(mainMenu != null)
					mainMenu.playCurrentDailyChallengeMatch();
			} else if (this.action.Equals(EmailActions.LOGIN.ToString())){
				App.Instance().pushView("AnonymousLogin");
			} else if (this.action.Equals(EmailActions.WATCH.ToString())){
					App.Instance().storeManager.rewardVideoService.requestAndShowRewardVideo();
			}
		}
		this.closePopup();
	}
	
	public virtual void closeButtonClicked()
	{
		if (this.action != null && this.action.Equals(EmailActions.WATCH.ToString())){
			// Clears the coach flag only when the player closes a watch message without taking the
			// video.
			if(App.Instance().processRewardVideoCoachInteraction)
				App.Instance().processRewardVideoCoachInteraction = false;
		}
		this.closePopup();
	}
	public virtual void closePopup()
	{
		this.popUp.hide();
		
		Destroy(this.gameObject);
	}
}
