/*
 * A popup with a message text and an OK button: create instantiates the prefab from Resources and
 * returns its component, and Awake finds the two children by name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ResetPasswordConfirmation : MonoBehaviour
{
	
	public ResetPasswordConfirmation ()
	{
	}
	
	public static ResetPasswordConfirmation create()
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Components/ResetPasswordConfirmation", typeof(GameObject)));
		ResetPasswordConfirmation cmp = go.GetComponent<ResetPasswordConfirmation>();
		return cmp;
	}
	
	public CCText message;
	public tk2dUIItem okButton;
	
	public void Awake()
	{
		message = gameObject.transform.FindChild("Message").GetComponent<CCText>();
		okButton = gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();
	}
}
