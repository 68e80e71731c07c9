/*
 * Shows a popup that compares the player's previous and current world ranking, with week labels,
 * points and a direction arrow. A caller makes the prefab through create and then calls show. show
 * fills the text meshes from an STPlayerTourRank and hands the animation to the PopUp component
 * set up in Awake. Button handlers are bound only between the end of the show animation and the
 * start of the hide, and the object destroys itself once hiding completes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TourRankOverlay : MonoBehaviour
{
    public tk2dTextMesh titleTM;
    public tk2dTextMesh previousWeek;
    public tk2dTextMesh previousRank;
    public tk2dTextMesh currentWeek;
    public tk2dTextMesh currentRank;
    public tk2dTextMesh points;
    public tk2dSprite arrow;
    public tk2dUIItem okButton;
    public tk2dUIItem closeButton;
    public PopUp popUp;

    private App app;

    public TourRankOverlay() {}

    public static TourRankOverlay create()
    {
        return (TourRankOverlay)STUtils.createObject("Components/TourRankOverlay", typeof(TourRankOverlay));
    }

    /// <summary>
    /// Makes sure popUp refers to a PopUp on this object before show subscribes to its signals.
    /// </summary>
    public virtual void Awake()
    {
        this.popUp = (PopUp)STUtils.AddComponentIfNotAdded(
            this.gameObject, typeof(PopUp));
        this.popUp.intensity = 3;
    }

    public virtual void show(STPlayerTourRank tourRank, App app)
    {
        this.app = app;
        this.titleTM.text = StringsStore.Get("tourRankingOverlayTitle");
        // Stays 0 when there is no previous entry, so any current rank above 0 then counts as a
        // drop for the arrow below.
        int previousRank = 0;
        if (tourRank != null) {
            if (tourRank.previous != null) {
                // The '#' in the localized label is replaced by the week number, and ranks are
                // formatted with "n0" digit grouping.
                this.previousWeek.text = StringsStore.Get("AS OF WEEK").Replace("#", tourRank.previous.week.ToString());
                this.previousRank.text = string.Format("{0} {1}", StringsStore.Get("swrHeading"), tourRank.previous.worldRank.ToString("n0"));
                previousRank = tourRank.previous.worldRank;
            } else {
                this.previousWeek.text = string.Empty;
                this.previousRank.text = string.Empty;
            }
            if (tourRank.current != null) {
                this.currentWeek.text = StringsStore.Get("AS OF WEEK").Replace("#", tourRank.current.week.ToString());
                this.currentRank.text = string.Format("{0} {1}", StringsStore.Get("swrHeading"), tourRank.current.worldRank.ToString("n0"));
                this.points.text = tourRank.current.points.ToString("n0");
                // A larger worldRank number is a lower place: previous 120 and current 150 pick
                // the going-down sprite. Equal ranks hide the arrow, and a smaller number leaves
                // the arrow as it already is.
                if (tourRank.current.worldRank > previousRank) {
                    this.arrow.SetSprite("240_goingdown");
                } else if (tourRank.current.worldRank == previousRank) {
                    this.arrow.gameObject.SetActive(false);
                }
            } else {
                this.currentWeek.text = string.Empty;
                this.currentRank.text = string.Empty;
                this.points.text = string.Empty;
                this.arrow.gameObject.SetActive(false);
            }
        }
        // Unbinding at hideBegin stops more clicks from hiding the popup again or pushing the
        // ranking view again while the popup animates out.
        this.popUp.hideBegin.addOnce(delegate {
            this.okButton.OnClick -= this.popUp.hide;
            this.okButton.OnClick -= this.goToRankingTable;
            this.closeButton.OnClick -= this.popUp.hide;
        });
        // Binding only after the show animation completes keeps taps during the animation from
        // acting; okButton both hides the popup and opens the ranking view.
        this.popUp.showComplete.addOnce(delegate {
            this.okButton.OnClick += this.popUp.hide;
            this.okButton.OnClick += this.goToRankingTable;
            this.closeButton.OnClick += this.popUp.hide;
        });
        // Each of these signals uses addOnce, so the handlers fire once per call to show.
        this.popUp.hideComplete.addOnce(delegate {
            UnityEngine.Object.Destroy(this.gameObject);
        });
        this.popUp.show();
    }

    private void goToRankingTable()
    {
        this.app.pushView("RankingScene");
    }

    /// <summary>
    /// Destroys the overlay directly, without going through popUp.hide.
    /// </summary>
    public virtual void dispose()
    {
        UnityEngine.Object.Destroy(this.gameObject);
        this.app = null;
    }
}
