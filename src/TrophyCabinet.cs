/*
 * Shows the player's trophy cabinet. prepare fills in the name and world rank, requests a
 * thumbnail character model for the portrait, and loads the stored trophies into a scrolling list.
 * Selecting a tile fades in a detail panel; back fades it out, or pops the view when the panel is
 * closed. Tile and button listeners attach in start and detach in stop, and dispose releases the
 * scroller.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrophyCabinet : ViewContainer {
	public tk2dUIItem viewOnlineButton;
	public tk2dUIItem rankInfoButton;
	public tk2dTextMesh playerName;
	public tk2dTextMesh emptyCabinetMessage;
	public tk2dTextMesh trophiesCount;
	public tk2dTextMesh playerRank;
	public GameObject trophiesPanel;
	public TrophyDetailPanel trophyDetailPanel;
	private List<STTrophy> trophies;
	private bool _syncing = false;
	private OptimizedScroller menu;
	private bool _isTrophyDeatilPanelOpen = false;
	private PlayerAccount playerAccount;

	public override void prepare() {
		base.prepare();
		// A null storeManager means the app is not yet initialised, so init must run before any
		// store access below.
		if (app.storeManager == null) {
			app.init();
		}
		playerName.text = app.storeManager.accountStore.isLoggedIn().displayName;
		setPlayerWorldRank();
		playerAccount = app.storeManager.accountStore.retrievePlayer();
		// Subscribed before the thumbnail is requested. characterLoaded unsubscribes on its first
		// call and parents the model under the object named CharacterPortraitTransform.
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createThumbAsync(new STAvatar[] { playerAccount.avatar }, new string[] { CharacterModel.model3_thumb });
		fetchTrophies();
	}

	private void characterLoaded(CharacterModel character) {
		CharacterModel.modelCreated.remove(characterLoaded);
		STUtils.AddChild(GameObject.Find("CharacterPortraitTransform"), character);
		character.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// A missing or empty list shows the empty-cabinet message and a count of 0, and builds no
	/// scroller. Ten or more trophies complete the cabinet achievement: 9 does not, 10 does.
	/// </summary>
	private void fetchTrophies() {
		syncing = false;
		trophies = app.storeManager.accountStore.retrieveTrophies();
		if(trophies == null || trophies.Count == 0) {
			emptyCabinetMessage.text = StringsStore.Get("emptyTrophyCabinetMessage");
			trophiesCount.text = "0";
		} else {
			emptyCabinetMessage.text = string.Empty;
			trophiesCount.text = trophies.Count.ToString();
			setMenuData();
			if (trophies.Count >= 10) app.storeManager.achievementService.achievementComplete( "com.garteno.sticktennistour.cabinet" );
		}
	}

	/// <summary>
	/// The world rank appears only when the stored rank and its current entry both exist; otherwise
	/// the text is cleared.
	/// </summary>
	private void setPlayerWorldRank() {
		STPlayerTourRank tourRank = app.storeManager.playerTourRankStore.loadPlayerRankFromDB(app.storeManager.accountStore.retrievePlayer());
		if(tourRank != null && tourRank.current != null && playerRank != null) {
			playerRank.text = tourRank.current.worldRank.ToString();
		} else {
			playerRank.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Wraps each trophy in a TrophyTileData in list order, builds a new scroller on the object
	/// named Scroller with that array, then adds tile listeners.
	/// </summary>
	private void setMenuData() {
		if(trophies == null) return;
		menu = new OptimizedScroller(GameObject.Find("Scroller"), false, 6, false);
		List<TrophyTileData> trophyTileDataList = new List<TrophyTileData>(trophies.Count);
		for (int i = 0; i < trophies.Count; i++) {
			trophyTileDataList.Add(new TrophyTileData(trophies[i]));
		}
		menu.setData(trophyTileDataList.ToArray());
		addTileListeners();
	}

	/// <summary>
	/// Each renderer is cast with as to TrophyItemRenderer, so the scroller is expected to hold
	/// only that type.
	/// </summary>
	private void addTileListeners() {
		for(int i = 0; i < menu.itemRenderers.Count; i++) {
			TrophyItemRenderer tileItem = menu.itemRenderers[i] as TrophyItemRenderer;
			tileItem.selected.add(trophySelected);
		}
	}

	private void removeTileListeners() {
		if(menu != null) {
			for(int i = 0; i < menu.itemRenderers.Count; i++) {
				TrophyItemRenderer tileItem = menu.itemRenderers[i] as TrophyItemRenderer;
				tileItem.selected.remove(trophySelected);
			}
		}
	}

	private void trophySelected(TrophyTileData tileData) {
		showTrophyDetailPanel(tileData);
	}

	/// <summary>
	/// Write-only flag whose setter also shows or hides the async activity indicator; fetchTrophies
	/// sets it false, which hides the indicator.
	/// </summary>
	private bool syncing {
		set {
			_syncing = value;
			if(value) app.showAsyncActivityIndicator(); else app.hideAsyncActivityIndicator();
		}
	}

	private void navigateToRankingScene() {
		app.pushView("RankingScene");
	}

	private void viewOnline() {
		Application.OpenURL("http://www.game-studio.example/");
	}

	public override void start() {
		base.start();
		viewOnlineButton.OnClick += viewOnline;
		rankInfoButton.OnClick += navigateToRankingScene;
		// No scroller exists when the cabinet is empty, so tile listeners are re-added only when
		// one was built.
		if(menu != null && menu.itemRenderers != null) addTileListeners();
	}

	public override void stop() {
		removeTileListeners();
		viewOnlineButton.OnClick -= viewOnline;
		rankInfoButton.OnClick -= navigateToRankingScene;
		base.stop();
	}

	/// <summary>
	/// The fade component is added on first use and reused after that. The data, collider and open
	/// flag are set when the 0.2 second fade from 0 to 1 begins.
	/// </summary>
	private void showTrophyDetailPanel(TrophyTileData tileData) {
		FadeTransition transition = STUtils.AddComponentIfNotAdded(trophyDetailPanel.gameObject, typeof(FadeTransition)) as FadeTransition;
		trophyDetailPanel.gameObject.SetActive(true);
		trophyDetailPanel.trophyCabinet = this;
		trophyDetailPanel.app = app;
		transition.begin.addOnce(() => {
			trophyDetailPanel.gameObject.collider.enabled = true;
			trophyDetailPanel.setData(tileData);
			_isTrophyDeatilPanelOpen = true;
		});
		StartCoroutine(transition.transit(0, 1, 0.2f, false));
	}

	/// <summary>
	/// Reverse fade. The collider, open flag and active state clear only on completion, so a back
	/// press during the fade still sees the panel as open.
	/// </summary>
	private void hideTrophyDetaiPanel() {
		FadeTransition transition = STUtils.AddComponentIfNotAdded(trophyDetailPanel.gameObject, typeof(FadeTransition)) as FadeTransition;
		transition.complete.addOnce(() => {
			trophyDetailPanel.gameObject.collider.enabled = false;
			_isTrophyDeatilPanelOpen = false;
			trophyDetailPanel.gameObject.SetActive(false);
		});
		StartCoroutine(transition.transit(1, 0, 0.2f, false));
	}

	public override void handleBackButton() {
		if(_isTrophyDeatilPanelOpen) hideTrophyDetaiPanel(); else app.popView();
	}

	/// <summary>
	/// The scroller is disposed and cleared before the base dispose runs.
	/// </summary>
	public override void dispose() {
		if (menu != null) {
			menu.dispose();
			menu = null;
		}
		base.dispose();
	}
}
