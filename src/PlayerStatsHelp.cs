/*
 * Shows a pop-up with a title, a message and an OK button that closes it. Awake makes sure a PopUp
 * component exists, and show arms the OK button only between show completing and hide beginning.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;


[Serializable]
public class PlayerStatsHelp : MonoBehaviour
{
	public tk2dTextMesh titleTM;
	public tk2dTextMesh messageTM;
	public tk2dUIItem okButton;

	public PopUp popUp;

	public virtual void Awake() 
	{
		popUp = (PopUp) STUtils.AddComponentIfNotAdded(this.gameObject, typeof(PopUp));

		popUp.intensity = 3;
	}	

	public object title
	{
		// Values go through Boo runtime coercion, so non-string objects can be assigned.
		set { titleTM.text = (string) RuntimeServices.Coerce(value, typeof(string)); }
	}

	public object message
	{
		set { messageTM.text = (string) RuntimeServices.Coerce(value, typeof(string)); }
	}

	public virtual void show()
	{
		popUp.hideBegin.addOnce(()=> okButton.OnClick -= popUp.hide);
		popUp.showComplete.addOnce(()=> okButton.OnClick += popUp.hide);

		popUp.show();
	}
}
