/*
 * Builds the Elite promotion popup from its prefab, shows it at intensity 3, then starts it. Start
 * sets an F or M prefixed purchase id, runs the base start, and fills in the Elite racquet, shoe
 * and clothing titles and its saving percentage.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class ElitePackBundle : PromotionBundleBase
{
	[NonSerialized]
	static PromotionBundleBase.PromotionName promotionPackName = PromotionBundleBase.PromotionName.Elite;
	
	static public ElitePackBundle create()
	{
		ElitePackBundle o = (ElitePackBundle)STUtils.createObject("Components/ElitePackBundle", typeof(ElitePackBundle));
		
		o.popUp = (PopUp)STUtils.AddComponentIfNotAdded(o.gameObject, typeof(PopUp));
		o.popUp.intensity = 3;
		o.popUp.show();
		o.start();
		return o;
	}
	
	public override void start() {
		//call the parent start
		this.purcahseId = (PromotionBundleBase.isFemale() ? "F" : "M") + "_ElitePack";
		
		base.start();
		
		this.setData();
	}

	void setData()
	{
		base.setData(promotionPackName);
		
		this.racquetTitleValue.text = StringsStore.Get("racquet5Name");
		
		this.shoesTitleValue.text = StringsStore.Get("elitePackShoesTitle");
		this.clothesTitle.text = StringsStore.Get("elitePackClothesTitle");
		
		this.computeSavingPercentage(promotionPackName);
	}
	
	public override string getPromotionName()
	{
		return "elite";
	}
}
