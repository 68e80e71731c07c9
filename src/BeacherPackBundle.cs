/*
 * Promotion pop-up for the Beacher bundle. create() instantiates its prefab, shows it through a
 * PopUp component and starts it. start() picks a gender-specific purchase id before the base class
 * runs, then fills the bundle's titles and saving percentage.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class BeacherPackBundle : PromotionBundleBase
{
    [NonSerialized]
    private static PromotionBundleBase.PromotionName promotionPackName;

    static BeacherPackBundle()
    {
        BeacherPackBundle.promotionPackName = PromotionBundleBase.PromotionName.Beacher;
    }

    public BeacherPackBundle()
    {
    }
    public static BeacherPackBundle create()
    {
        BeacherPackBundle beacherPackBundle = (BeacherPackBundle)STUtils.createObject("Components/BeacherPackBundle", typeof(BeacherPackBundle));
        beacherPackBundle.popUp = (PopUp)STUtils.AddComponentIfNotAdded(beacherPackBundle.gameObject, typeof(PopUp));
        beacherPackBundle.popUp.intensity = 3;
        beacherPackBundle.popUp.show();
        // start() is called directly after show(), so create() is the only setup a caller needs.
        beacherPackBundle.start();
        return beacherPackBundle;
    }

    public override void start()
    {
        BeacherPackBundle beacherPackBundle = this;
        // Set before base.start() so the id, "F_BeacherPack" or "M_BeacherPack", is in place while
        // the base runs.
        purcahseId = RuntimeServices.op_Addition((!PromotionBundleBase.isFemale() ? "M" : "F"), "_BeacherPack");
        base.start();
        beacherPackBundle.setData();
    }
    private void setData()
    {
        base.setData(BeacherPackBundle.promotionPackName);
        shoesTitleValue.text = StringsStore.Get("dominatorPackShoesTitle");
        clothesTitle.text = RuntimeServices.op_Addition("+ ", StringsStore.Get("beacherPackClothesTitle"));
        computeSavingPercentage(BeacherPackBundle.promotionPackName);
    }

    public override string getPromotionName()
    {
        return "beacher";
    }
}
