/*
 * Instantiates the force-logout prefab and exposes its message text and OK button, which Awake
 * looks up by the child names "Message" and "OkButton".
 */
using System;
using UnityEngine;

[Serializable]
public class ForceLogoutPopup : MonoBehaviour
{
		public CCText message;
		public tk2dUIItem okButton;
	
		public static ForceLogoutPopup create()
		{
                GameObject forceLogoutPopUpPrefab = (GameObject)((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Components/ForceLogoutPopup", typeof(GameObject))));
                // GetComponent returns null if the prefab has no ForceLogoutPopup component.
                return forceLogoutPopUpPrefab.GetComponent<ForceLogoutPopup>();
		}
	
		public virtual void Awake()
        {
			 message = (CCText) gameObject.transform.FindChild("Message").GetComponent<CCText>();
			 okButton = (tk2dUIItem) gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();
		}
	
}
