/*
 * Builds the season schedule screen, with one tile per tour in the current season, each tagged
 * with the player's result for that tour and a rank to compare against. prepare makes sure the
 * app's stores exist, looks up the help button, the scroller and the tour list, and fills the
 * CenteredList through setMenuData. start and stop attach and detach the rank and help button
 * handlers. The help popup is kept in a field so the back button closes it first and only goes to
 * the main menu when no popup is open.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class TourScheduleMenu : ViewContainer
{
    public tk2dUIItem rankButton;
    public CCText seasonTile;
    private List<Tour> tourList;
    private CenteredList menu;
    public tk2dUIItem helpButton;
    private BlueHelpPopUp blueHelpPopup;

    public TourScheduleMenu() {}

    public override void prepare()
    {
        TourScheduleMenu self = this;
        base.prepare();
        // Stores are read right after this, so the app is initialised here when it has no
        // storeManager yet.
        if (RuntimeServices.EqualityOperator(app.storeManager, null)) {
            app.init();
        }
        helpButton = GameObject.Find("HelpButton").GetComponent<tk2dUIItem>();
        menu = new CenteredList(GameObject.Find("Scroller"));
        tourList = app.storeManager.tourStore.retrieveTours();
        // Needs menu and tourList to be assigned above before it runs.
        self.setMenuData();
    }

    public override void start()
    {
        base.start();
        this.rankButton.OnClick += this.rankButtonPressed;
        if ((UnityEngine.Object)this.helpButton != (UnityEngine.Object)null)
            this.helpButton.OnClick += this.helpButtonClick;
    }

    public override void stop()
    {
        base.stop();
        this.rankButton.OnClick -= this.rankButtonPressed;
        if ((UnityEngine.Object)this.helpButton != (UnityEngine.Object)null)
            this.helpButton.OnClick -= this.helpButtonClick;
    }

    private void rankButtonPressed()
    {
        app.pushView("RankingScene");
    }

    private void setMenuData()
    {
        TourScheduleMenu self = this;
        int seasonId = app.storeManager.tourService.getCurrentSeasonId();
        List<TourScheduleTileData> tours = new List<TourScheduleTileData>();

        // Entry 0 is read as the tour results and entry 1 as the wta results; each is coerced when
        // it is not already that dictionary type.
        Dictionary<int, object> results = app.storeManager.progressStore.getPlayerStatsBySeason(seasonId);

        Dictionary<int, TournamentResult> tourResults = null;
        Dictionary<int, TournamentResult> wtaResults = null;
        if (!RuntimeServices.EqualityOperator(results, null) && results.Count > 0)
        {
            object coerced = results[0];
            if (!(coerced is Dictionary<int, TournamentResult>)) coerced = RuntimeServices.Coerce(coerced, typeof(Dictionary<int, TournamentResult>));
            tourResults = (Dictionary<int, TournamentResult>) coerced;
            object other = results[1];
            if (!(other is Dictionary<int, TournamentResult>)) other = RuntimeServices.Coerce(other, typeof(Dictionary<int, TournamentResult>));
            wtaResults = (Dictionary<int, TournamentResult>) other;
        }
        // 64 is kept as the rank when no tour result can be read.
        int currentRank = 64;
        if (!RuntimeServices.EqualityOperator(tourResults, null) && tourResults.Count > 0)
        {
            // Looks up the result keyed by the number of results, so 5 results read key 5. When
            // that key is absent the lookup throws, and the first entry of the current tour stats
            // supplies the rank instead.
            try
            {
                currentRank = tourResults[tourResults.Count].rank;
            }
            catch (Exception)
            {
                List<TournamentResult> currentTourStats = app.storeManager.progressStore.getPlayerCurrentTourStats();
                if (!RuntimeServices.EqualityOperator(currentTourStats, null) && currentTourStats.Count > 0) currentRank = currentTourStats[0].rank;
            }
        }

        if (!RuntimeServices.EqualityOperator(tourList, null) && tourList.Count > 0)
        {
            this.seasonTile.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(StringsStore.Get("schedule"), " "), seasonId);
            Tour tour = null;
            TournamentResult playerResult = null;
            // Starts from the wta entry keyed 28 when wta results exist, and otherwise from 64.
            int previousRank = 64;
            if (!RuntimeServices.EqualityOperator(wtaResults, null)) previousRank = wtaResults[28].rank;

            for (int i = 0; i < tourList.Count; ++i)
            {
                tour = (Tour)tourList[i];
                playerResult = null;
                // A missing tourId key, or a null tourResults, throws here and leaves the tile
                // without a player result.
                try
                {
                    playerResult = tourResults[tour.tourId];
                }
                catch (Exception)
                {
                    playerResult = null;
                }
                tours.Add(new TourScheduleTileData(tour, playerResult, currentRank, previousRank));
                // Each tile gets the rank from the latest earlier tour that had a result. If tour
                // A ranks 40 and tour B has none, both B and the tour after it are built with 40.
                if( !RuntimeServices.EqualityOperator(playerResult, null) )
                    previousRank = playerResult.rank;
            }
            this.menu.setData((TileData[])tours.ToArray());
            self.setScrollContentLength(tourList.Count);
        }
        else
        {
            this.seasonTile.Text = string.Empty;
        }
    }

    private void setScrollContentLength(int itemsCount)
    {
        GameObject scrollContent = GameObject.Find("Scroller");
        // Only lists longer than 5 tiles change the visible length, to 14.5; shorter lists keep
        // the scene's own setting.
        if ((UnityEngine.Object)scrollContent != (UnityEngine.Object)null && itemsCount > 5)
            scrollContent.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = 14.5f;
    }

    public override void handleBackButton()
    {
        // An open help popup takes the back press, so the first press closes it and the next one
        // leaves for the main menu.
        if ((UnityEngine.Object)blueHelpPopup != (UnityEngine.Object)null)
        {
            this.blueHelpPopup.hidePopup();
        }
        else
        {
            app.popToMainMenu();
        }
    }

    private void helpButtonClick()
    {
        this.blueHelpPopup = BlueHelpPopUp.create(StringsStore.Get("scheduleHelpTitle"), StringsStore.Get("scheduleHelpDescription"));
        // Clearing the field on dismissal lets handleBackButton navigate again, and addOnce limits
        // this to one dismissal.
        this.blueHelpPopup.popupDismissed.addOnce(delegate {
            BlueHelpPopUp blueHelpPopUp = null;
            this.blueHelpPopup = blueHelpPopUp;
            return blueHelpPopUp;
        });
    }
}
