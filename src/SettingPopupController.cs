/*
 * A small popup that closes when any of its four buttons, including its background, is tapped.
 * prepare must run before start, because prepare finds each button by scene object name and start
 * hooks them. Only the about button does anything before closing: it spawns the about popup from
 * resources.
 */
using UnityEngine;
using System;
[System.Serializable]
public class SettingPopupController : MonoBehaviour
{
	public tk2dUIItem changeTourButton;
	public tk2dUIItem aboutUsButton;
	public tk2dUIItem logInButton ;
	public tk2dUIItem bgCollider ;

	public virtual void prepare()
	{
		changeTourButton = GameObject.Find("ChangeTourButton").GetComponent<tk2dUIItem>();
		aboutUsButton = GameObject.Find("AboutButton").GetComponent<tk2dUIItem>();
		logInButton = GameObject.Find("LogInButton").GetComponent<tk2dUIItem>();
		bgCollider = GameObject.Find("BackGroundCollider").GetComponent<tk2dUIItem>();
	}

	public virtual void start()
	{
		changeTourButton.OnClick += changeTourButtonPress;
		aboutUsButton.OnClick += aboutUsButtonPress;
		logInButton.OnClick += logInButtonPress;
		bgCollider.OnClick += bgColliderPress;
	}

	public virtual void stop()
	{
		changeTourButton.OnClick -= changeTourButtonPress;
		aboutUsButton.OnClick -= aboutUsButtonPress;
		logInButton.OnClick -= logInButtonPress;
		bgCollider.OnClick -= bgColliderPress;
	}

	private void changeTourButtonPress()
	{
		// Destroys only this popup.
		GameObject.Destroy(gameObject);
	}

	private void aboutUsButtonPress()
	{
		// Instantiates the AboutPopup prefab from Resources, then destroys this popup.
		GameObject Popup = (GameObject)GameObject.Instantiate(Resources.Load("Components/AboutPopup", typeof(GameObject)));
		GameObject.Destroy(this.gameObject);
	}

	private void logInButtonPress()
	{
		GameObject.Destroy(gameObject);
	}
	private void bgColliderPress()
	{
		// Tapping the background collider outside the buttons also closes the popup.
		GameObject.Destroy(gameObject);
	}
}
