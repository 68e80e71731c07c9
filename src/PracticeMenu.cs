/*
 * Runs the practice menu. It shows the player's name and avatar and a centred scrolling list with
 * a tutorial tile followed by one tile per practice match for the player's gender. Each tile's
 * lock state, completion, stars and boss scores come from the progress store, and a drill unlocks
 * once the one before it is completed. Choosing a tile sets up practice finish handling and pushes
 * the introduction view, or the tutorial, and saves the tile index so the list can return to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hash = Boo.Lang.Hash;
using Boo.Lang.Runtime;

[Serializable]
public class PracticeMenu : ViewContainer 
{
	private CenteredList menu;
	
	public TextMesh playerName;
	public tk2dUIItem settingsButton;

    private TrainingService trainingService;

    public override void prepare()
    {
        base.prepare();

		// Initialises the app when the store manager is not ready yet, such as when this scene is
		// opened first.
		if(app.storeManager == null) app.init();

		PlayerAccount playerAccount = app.storeManager.accountStore.retrievePlayer();

		playerName.text = playerAccount.getPlayerName().ToUpper();
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createAsync(((STPlayer)playerAccount).avatar,  CharacterModel.model3);

		// The list is built here and filled by setMenuData. start walks its item renderers, so
		// prepare has to run before start.
		menu = new CenteredList(GameObject.Find("Scroller"));

        this.setMenuData();
    }

	private void characterLoaded(CharacterModel character)
	{
		CharacterModel.modelCreated.remove(characterLoaded);
		character = character;
		STUtils.AddChild(GameObject.Find("CharacterTransform"), character);
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
	}

	
	public override void start()
	{
		base.start();
		
		for (int i = 0; i < menu.itemRenderers.Count; i++)
		{
			// Every renderer is cast to PracticeItemRenderer, so the list must contain only that
			// renderer type.
			PracticeItemRenderer item = (PracticeItemRenderer)menu.itemRenderers[i];
			item.matchSelected.add(matchSelected);
		}

		settingsButton.OnClick += showChangeAppearanceView;
	}
	
	public override void stop()
	{
		// Mirrors start. matchSelected calls stop itself, so tiles cannot fire again while the
		// next view is being pushed.
		for (int i = 0; i < menu.itemRenderers.Count; i++)
		{
			PracticeItemRenderer item = (PracticeItemRenderer)menu.itemRenderers[i];
			item.matchSelected.remove(matchSelected);
		}

		settingsButton.OnClick -= showChangeAppearanceView;
		base.stop();
	}
	
	public override void dispose()
	{
		// The null check and reset make a second dispose call harmless.
		if (menu != null)
		{
			menu.dispose();
			menu = null;
		}
		base.dispose();
	}
	
	public override void handleBackButton()
	{
		app.replaceView("MainMenu");
	}

    private void setMenuData()
    {
        if( app.storeManager == null ) app.init();

        PlayerAccount playerAccount = app.storeManager.accountStore.retrievePlayer();
        bool playerGender = ((STPlayer)playerAccount).avatar.female;

        // A male avatar, where female is false, selects the "youMale" list; otherwise "youFemale".
        List<MatchConfig> matchConfigList = app.storeManager.playersStore.retrieveModePlayer("practice", !playerGender ? "youMale" : "youFemale");

        Hashtable allPractices = app.storeManager.progressStore.retrieveAllPractice();

        // Starts at -1 and counts unlocked tiles, so it ends as the index of the last unlocked
        // tile. If drills 1 and 2 are complete and drill 3 is not, tiles 0 to 3 unlock and it ends
        // at 3.
        int complete = -1;

        List<PracticeTileData> data = new List<PracticeTileData>();

        // The tutorial tile (no match) comes first, always unlocked, so each drill's index is its
        // gameLevel.
        data.Add(new PracticeTileData());
        complete++;

        bool previousCompleted = true;

        for( int i = 0; i < matchConfigList.Count; ++i)
        {
            var tileData = new PracticeTileData();

            BestResultPractice bestResult = null;
            BestResultPractice previousMatch = null;

            tileData.match = matchConfigList[i];

            previousMatch = app.storeManager.progressStore.retrievePractice(tileData.match.id);

            //initialize match.isReplay field
            tileData.match.isReplay = null != previousMatch && previousMatch.complete;

            // Checked with Contains first, so a missing id leaves bestResult null instead of
            // coercing a missing entry.
            if (allPractices.Contains(matchConfigList[i].id))
            {
                bestResult = (BestResultPractice)RuntimeServices.Coerce(allPractices[matchConfigList[i].id], typeof(BestResultPractice));
            }

            // A drill with a stored best result starts unlocked with its stats, and one without
            // starts locked with no stars.
            if (null != bestResult)
            {
                tileData.isLocked = false;
                tileData.isCompleted = bestResult.complete;
                tileData.stars = bestResult.stars;
            }
            else
            {
                tileData.isLocked = true;
                tileData.isCompleted = false;
                tileData.stars = 0;
            }

            // previousCompleted starts true, so the first drill is always unlocked. After that, a
            // drill unlocks when the one before it is completed. For example, if drill 1 is
            // complete and drill 2 is not, drill 2 unlocks here but drill 3 does not, and complete
            // ends at 2. A drill with a stored result stays unlocked but does not advance
            // complete.
            if (previousCompleted)
            {
                tileData.isLocked = false;
                complete++;
            }

            if (GameModes.isBoss(tileData.match.id))
            {
                // Boss scores are copied only when both the player and opponent scores were
                // stored.
                if (null != previousMatch && null != previousMatch.playerScore && null != previousMatch.opponentScore)
                {
                    tileData.playerScore = previousMatch.playerScore;
                    tileData.opponentScore = previousMatch.opponentScore;
                }
            }

            previousCompleted = tileData.isCompleted;
            data.Add(tileData);
        }

        menu.setData(data.ToArray());

        // This is true when every tile is unlocked. With 5 drills, data.Count is 6 and complete
        // reaches 5, so the saved position is restored. An empty match list gives complete 0
        // against Count 1, which also lands here.
        if (complete >= data.Count - 1)
        {
            // The stored setting is unboxed with (int), so it must hold a boxed int.
            menu.scrollToIndexInstantly((int)app.storeManager.settingsStore.retrieve("PracticeMenuPosition"));
        }
        else if (complete >= 0 && complete < data.Count)
        {
            // complete is at least 1 here, so the list jumps to the tile before the last unlocked
            // one and then animates onto it.
            menu.scrollToIndexInstantly(complete - 1);
            menu.autoScrollToIndex(complete);
        }
    }

    private void matchSelected(MatchConfig match)
    {
        // Listeners are removed before navigating away.
        stop();

        // A null match is the tutorial tile, so position 0 is saved.
        if (null == match)
        {
            app.storeManager.settingsStore.store("PracticeMenuPosition", 0);
            app.pushView("TutorialView");
        }
        else
        {
			FinishBase finish = null;
            match.celebrationLevel = CelebrationLevel.Minimal;

            // The same FinishTraining instance is given to the score handler and set as
            // finishComponent.
            finish = new FinishTraining();
            if (GameModes.isBoss(match.id))
            {
                match.finishSystem = typeof(FinishBossTrainingSystem);
                match.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
            }
            else
            {
                match.finishSystem = typeof(FinishTrainingSystem);
                match.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
            }

            match.finishComponent = finish;
            match.pracometer = true;

            // gameLevel is saved as the scroll position because it equals the tile's index in the
            // list.
            app.storeManager.settingsStore.store("PracticeMenuPosition", match.gameLevel);
            app.pushView("PracticeIntroduction", match);
        }
    }

	private void showChangeAppearanceView()
	{
		app.pushView("ChangeAppearanceScene", new Hash() {{"Game Mode", "training"}, {"gaMode", "TrainingMenu"}} );
	}
}
