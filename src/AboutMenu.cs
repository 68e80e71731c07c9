/*
 * Shows the about-us text when the current view data's isCreditsScene entry equals true and the
 * disclaimer otherwise, then sizes its scroll area; the back button pops the view.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AboutMenu : ViewContainer
{
    public tk2dTextMesh titleText;

    public tk2dTextMesh messageText;

    public tk2dUIScrollableArea scroller;
    
    public override void prepare()
    {
        base.prepare();
        Hashtable data = app.getCurrentViewData() as Hashtable;
        titleText.text = StringsStore.Get(RuntimeServices.EqualityOperator(data[((object) "isCreditsScene")], true) ? "aboutUsTitle" : "disclaimerTitle");
        messageText.text = StringsStore.Get(RuntimeServices.EqualityOperator(data[((object) "isCreditsScene")], true) ? "aboutUsDescription1" : "disclaimerMessageFull");
        float height = scroller.MeasureContentLength();
        // Content and item length are 3.33 times the measured length while the visible area keeps
        // it, so 100 measured gives 333 to scroll through.
        scroller.ContentLength = height * 3.33f;
        scroller.ItemLength = height * 3.33f;
        scroller.VisibleAreaLength = height;
    }
    
    public override void handleBackButton()
    {
        app.popView();
    }
}
