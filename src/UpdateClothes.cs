/*
 * At Start, shows the male or female clothes object to match the stored player avatar's female
 * flag, hiding the other.
 */
using System;
using UnityEngine;		

[Serializable]
public class UpdateClothes: MonoBehaviour
{
	public GameObject maleClothes;
	public GameObject femaleClothes;

	public UpdateClothes() {}
		
	public virtual void Start() {
		var isFemale = App.Instance().storeManager.accountStore.retrievePlayerAvatar().female;
		maleClothes.SetActive(!isFemale);
		femaleClothes.SetActive(isFemale);
	}	
}
