/*
 * A yes/no dialogue that forwards its button clicks as the yes and no signals. Awake finds the
 * Message, YesButton and NoButton children by name, overwriting any values set in the inspector.
 * Handlers are attached in OnEnable and detached in OnDisable. So show and hide, which toggle the
 * object, also connect and disconnect the buttons.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ForfeitDialogue : MonoBehaviour
{
	public CCText message;
	public Signal0 yes;
	public Signal0 no;
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	
	public ForfeitDialogue()
	{
		yes = new Signal0();
		no = new Signal0();
	}
	
	public static ForfeitDialogue create()
	{
		// GetComponent returns null if the prefab has no ForfeitDialogue.
		GameObject go = (GameObject)Instantiate(Resources.Load("Components/ForfeitDialogue",typeof(GameObject)) as GameObject);
		return go.GetComponent<ForfeitDialogue>();
	}
	
	public virtual void Awake()
	{
		message = gameObject.transform.FindChild("Message").GetComponent<CCText>();
		yesButton = gameObject.transform.FindChild("YesButton").GetComponent<tk2dUIItem>();
		noButton = gameObject.transform.FindChild("NoButton").GetComponent<tk2dUIItem>();
	}
	
	public virtual void OnEnable()
	{
		start();
	}
	
	public virtual void OnDisable()
	{
		stop();
	}
	
	public virtual void start()
	{
		yesButton.OnClick += yesButtonClicked;
		noButton.OnClick += noButtonClicked;		
	}
	
	public virtual void stop()
	{
		yesButton.OnClick -= yesButtonClicked;
		noButton.OnClick -= noButtonClicked;
	}
	
	private void yesButtonClicked()
	{
		yes.dispatch();
	}
	
	private void noButtonClicked()
	{
		no.dispatch();
	}
	
	public virtual void show()
	{
		gameObject.SetActive(true);
	}
	
	public virtual void hide()
	{
		gameObject.SetActive(false);
	}
}
