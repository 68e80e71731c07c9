/*
 * Renders a tournament tile whose buttons, trophy, points and result text depend on the
 * TourTileData state. When a finished result still needs syncing and the network is up, the tile
 * submits it through TourService. It then listens for success, conflict or timeout and redraws
 * from the outcome. Clicking the button dispatches selected with this renderer.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TourItemRenderer : ItemRenderer
{
	public TourTileData tileData;

	public Signal1 selected;

	public CCText title;

	public tk2dTextMesh tournamentNo;

	public tk2dTextMesh pointsLabel;

	public tk2dTextMesh points;

	public tk2dTextMesh result;

	public GameObject pointsObject;

	public GameObject resultObject;

	public Transform button;

	public CCText buttonText;

	public tk2dUIItem buttonUIItem;

	public Spinner spinner;

	public SmartSprite trophy;

	public TileBackground background;

	public tk2dSprite[] bars;

	TourService tourService;

	bool _syncing;

	/// <summary>
	/// Setting this also switches the button label and spinner between the syncing and sync states.
	/// </summary>
	public bool syncing
	{
		get
		{
			return _syncing;
		}
		set
		{
			_syncing = value;
			if (value)
			{
				buttonText.Text = StringsStore.Get("syncing");
				spinner.enabled = true;
			}
			else if (!value)
			{
				buttonText.Text = StringsStore.Get("sync");
				spinner.enabled = false;
			}
		}
	}

	public TourItemRenderer()
	{
		selected = new Signal1(typeof(TourItemRenderer));
	}

	public new static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/TourTile", typeof(TourItemRenderer));
	}

	public override void prepareTile()
	{
		TourItemRenderer tourItemRenderer = this;
		// The service is cached here so that the sync handlers and OnDestroy can unsubscribe from
		// the same instance.
		tourService = App.Instance().storeManager.tourService;
		title.Text = tileData.tour.title;
		tournamentNo.text = tileData.tour.matchId;
		spinner.enabled = false;
		// Plain colours are used only when no tile image URL is given; otherwise the image URL
		// drives the background.
		if (string.IsNullOrEmpty(tileData.tour.venueConfig.tileImage))
		{
			background.mainColour = tileData.tour.venueConfig.tileBgnColour;
			background.courtColour = tileData.tour.venueConfig.tileCourtColour;
		}
		else
		{
			background.backgroundUrl = tileData.tour.venueConfig.tileImage;
		}
		TourTileData.State state = tileData.state;
		if (state == TourTileData.State.Closed)
		{
			tourItemRenderer.prepareClosedTile();
		}
		else if (state == TourTileData.State.Open)
		{
			tourItemRenderer.prepareOpenTile();
		}
		else if (state == TourTileData.State.InProgress)
		{
			tourItemRenderer.prepareInProgressTile();
		}
		else if (state == TourTileData.State.PresentNotSynced)
		{
			// When offline, an unsynced result is drawn like a synced one, so no submit is tried.
			if (NetAvailabiltyService.isAvailable)
			{
				tourItemRenderer.preparePresentNotSyncedTile();
			}
			else
			{
				tourItemRenderer.preparePresentSyncedTile();
			}
		}
		else if (state == TourTileData.State.PresentSynced)
		{
			tourItemRenderer.preparePresentSyncedTile();
		}
		tourItemRenderer.setBars();
		// The click handler is added each time the tile is prepared, including after sync
		// callbacks call prepareTile again; it is removed first so only one subscription remains.
		buttonUIItem.OnClick -= OnTileClick;
		buttonUIItem.OnClick += OnTileClick;
	}

	private void prepareClosedTile()
	{
		TourItemRenderer tourItemRenderer = this;
		button.gameObject.SetActive(false);
		// A closed tile shows a trophy only if the player reached at least the round given by
		// TourProgress.Round.F and earned a matching trophy image. Otherwise points and result are
		// hidden.
		if (tileData.result != null && tileData.result.result >= TourProgress.Round.F(tileData.tour.totalRounds) && !string.IsNullOrEmpty(tourItemRenderer.trophyImageLink(tileData.result, tileData.tour)))
		{
			trophy.gameObject.SetActive(true);
			trophy.load(tourItemRenderer.trophyImageLink(tileData.result, tileData.tour), "trophySilhouette");
			tourItemRenderer.enableResultAndPoints(tileData.result.points.ToString());
		}
		else
		{
			trophy.gameObject.SetActive(false);
			tourItemRenderer.disableResultAndPoints();
		}
	}

	private void prepareOpenTile()
	{
		TourItemRenderer tourItemRenderer = this;
		trophy.gameObject.SetActive(false);
		button.gameObject.SetActive(true);
		spinner.gameObject.SetActive(false);
		buttonText.Text = StringsStore.Get("playNow");
		tourItemRenderer.enableResultAndPoints(tileData.tour.points.winner.ToString());
	}

	private void prepareInProgressTile()
	{
		TourItemRenderer tourItemRenderer = this;
		trophy.gameObject.SetActive(false);
		button.gameObject.SetActive(true);
		buttonText.Text = StringsStore.Get("continue");
		spinner.gameObject.SetActive(false);
		tourItemRenderer.enableResultAndPoints(tileData.tour.points.winner.ToString());
	}

	private void preparePresentNotSyncedTile()
	{
		TourItemRenderer tourItemRenderer = this;
		button.gameObject.SetActive(true);
		buttonText.Text = StringsStore.Get("sync");
		spinner.gameObject.SetActive(true);
		tourItemRenderer.enableResultAndPoints(tileData.result.points.ToString());
		// This starts the submit at once; the syncing guard inside stops repeat submits when
		// prepareTile runs again.
		syncResults();
	}

	private void preparePresentSyncedTile()
	{
		TourItemRenderer tourItemRenderer = this;
		button.gameObject.SetActive(false);
		tourItemRenderer.enableResultAndPoints(tileData.result.points.ToString());
		// The synced view uses the lower SF round threshold for showing a trophy, unlike the F
		// threshold used for closed tiles.
		if (tileData.result != null && tileData.result.result >= TourProgress.Round.SF(tileData.tour.totalRounds) && !string.IsNullOrEmpty(tourItemRenderer.trophyImageLink(tileData.result, tileData.tour)))
		{
			trophy.gameObject.SetActive(true);
			trophy.load(tourItemRenderer.trophyImageLink(tileData.result, tileData.tour), "trophySilhouette");
		}
		else
		{
			trophy.gameObject.SetActive(false);
		}
	}

	private void setBars()
	{
		// Live draw progress takes priority over a stored result when choosing how many bars to
		// light.
		int num = 0;
		if (tileData.drawStatus != null)
		{
			num = tileData.drawStatus.currentRound;
		}
		else if (tileData.result != null)
		{
			num = tileData.result.result;
		}
		// The first num bars are lit; for example num 3 with five bars gives on, on, on, off, off.
		for (int i = 0; i < bars.Length; i++)
		{
			if (i < num)
			{
				bars[i].SetSprite("240_bar_on");
			}
			else
			{
				bars[i].SetSprite("240_bar_off");
			}
		}
	}

	private void timeup()
	{
		tileData.updateState();
		prepareTile();
	}

	private string trophyImageLink(TournamentResult result, Tour tour)
	{
		if (result == null)
		{
			return string.Empty;
		}
		// The trophy is picked by matching the earned points against the runner-up value first,
		// then the winner value. Any other points give an empty link, which callers treat as no
		// trophy.
		string url = ((result.points != tour.points.runnerUp) ? ((result.points != tour.points.winner) ? string.Empty : tour.trophies.winner.normalURL) : tour.trophies.runnerUp.normalURL);
		return url;
	}

	private void enableResultAndPoints(string pointsText)
	{
		string text = string.Empty;
		if (tileData.result != null)
		{
			// These checks run from the highest round down, so a result at Finish reads as winner
			// and one at F reads as runner-up.
			if (tileData.result.result >= TourProgress.Round.Finish(tileData.tour.totalRounds))
			{
				text = StringsStore.Get("endTourWinner1");
			}
			else if (tileData.result.result >= TourProgress.Round.F(tileData.tour.totalRounds))
			{
				text = StringsStore.Get("endTourRunnerUp1");
			}
			else
			{
				text = StringsStore.Get("lose");
			}
		}
		pointsObject.SetActive(true);
		points.text = pointsText;
		// For an unfinished tour, the label's current text is used as the string key to look up.
		pointsLabel.text = ((!tileData.isCompleted) ? StringsStore.Get(pointsLabel.text) : StringsStore.Get("POINTS WON :"));
		// resultObject is only switched on here, never off, so a result shown earlier stays
		// visible when text is empty.
		if (!string.IsNullOrEmpty(text))
		{
			resultObject.SetActive(true);
			result.text = StringsStore.Get(text);
		}
	}

	private void disableResultAndPoints()
	{
		pointsObject.SetActive(false);
		resultObject.SetActive(false);
	}

	public override void setData(TileData data)
	{
		tileData = data as TourTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	/// <summary>
	/// The three listeners are added before submitResult, so a callback raised during the call is
	/// still caught.
	/// </summary>
	public void syncResults()
	{
		if (!syncing)
		{
			syncing = true;
			tourService.onResultSubmit.add(resultSubmit);
			tourService.onResultSubmitConflict.add(resultSubmitConflict);
			tourService.onResultSubmitTimeout.add(resultSubmitTimeout);
			tourService.submitResult(tileData.result);
		}
	}

	/// <summary>
	/// Every outcome removes all three listeners so later submits from other tiles do not reach
	/// this one; a result for another tour is left to that tour's tile.
	/// </summary>
	public void resultSubmit(TournamentResult success)
	{
		if (success != null && success.tournamentId != tileData.result.tournamentId) return;
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		syncing = false;
		if (success != null)
		{
			// Clearing the flag before updateState lets the tile move into the synced state.
			tileData.result.syncRequired = false;
			tileData.updateState();
			prepareTile();
		}
	}

	public void resultSubmitConflict(TournamentResult result)
	{
		if (result != null && result.tournamentId != tileData.result.tournamentId) return;
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		syncing = false;
		// The conflicting result returned by the service replaces the local one before the state
		// is worked out again.
		tileData.result = result;
		tileData.updateState();
		prepareTile();
	}

	/// <summary>
	/// The tile's state is not changed here, so it stays unsynced and can submit again when
	/// prepareTile is next run.
	/// </summary>
	public void resultSubmitTimeout(string tourId)
	{
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		syncing = false;
	}

	private void OnTileClick()
	{
		selected.dispatch(this);
	}

	public override float length
	{
		get
		{
			// The tile length is read from the prefab's BoxCollider height, not a fixed value.
			return gameObject.GetComponent<BoxCollider>().size.y;
		}
	}

	public override void OnDestroy()
	{
		// This unsubscribes so the service does not call back into a destroyed tile after a
		// pending submit.
		if (tourService != null)
		{
			tourService.onResultSubmit.remove(resultSubmit);
			tourService.onResultSubmitConflict.remove(resultSubmitConflict);
			tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		}
		tourService = null;
	}
}
