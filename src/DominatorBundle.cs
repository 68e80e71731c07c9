/*
 * Builds the Dominator promotion popup from its prefab, shows it at intensity 3, then runs start.
 * Start sets the purchase id with an F or M prefix from the base gender check, runs the base
 * start, and fills in this pack's racquet, shoe and clothing titles and its saving percentage.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class DominatorBundle : PromotionBundleBase
{
	[NonSerialized]
	new static PromotionBundleBase.PromotionName promotionPackName = PromotionBundleBase.PromotionName.Dominator;
	
	static public DominatorBundle create()
	{
		DominatorBundle o = (DominatorBundle)STUtils.createObject("Components/DominatorBundle", typeof(DominatorBundle));

		o.popUp = (PopUp)STUtils.AddComponentIfNotAdded(o.gameObject, typeof(PopUp));
		o.popUp.intensity = 3;
		o.popUp.show();
		o.start();
		
		return o;
	}

	public override void start()
	{
		this.purcahseId = (PromotionBundleBase.isFemale() ? "F" : "M") + "_DominatorPack";
		
		base.start();
		
		this.setData();
	}

	void setData()
	{
		base.setData(promotionPackName);

		this.racquetTitleValue.text = StringsStore.Get("racquet7Name");
		
		this.shoesTitleValue.text = StringsStore.Get("dominatorPackShoesTitle");
		this.clothesTitle.text = StringsStore.Get("dominatorPackClothesTitle");
		
		this.computeSavingPercentage(promotionPackName);
	}

	public override string getPromotionName()
	{
		return "dominator";
	}
}
