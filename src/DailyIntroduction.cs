/*
 * Shows the introduction screen for a daily match challenge. create builds the prefab, starts an
 * async load of the match player's character model and fills in the title and description. start
 * and stop connect the continue button to the enter signal, and dispose clears listeners.
 */
using UnityEngine;

[System.Serializable]
public class DailyIntroduction : MonoBehaviour
{
	public readonly Signal0 enter;
    public tk2dUIItem continueButton;
    public tk2dTextMesh description;
    public tk2dTextMesh title;
    public Transform characterTransform;

    private DailyMatchChallenge data;
    private MatchConfig matchConfig;

    public DailyIntroduction()
	{
		enter = new Signal0();
	}
		
	public static DailyIntroduction create(DailyMatchChallenge dailyChallenge, MatchConfig matchConfig)
	{
        var introduction = (DailyIntroduction)STUtils.createObject("Components/DailyIntroduction", typeof(DailyIntroduction));
        // Subscribed before createAsync; characterLoaded removes the handler once the model
        // arrives.
        CharacterModel.modelCreated.add(introduction.characterLoaded);
        CharacterModel.createAsync(matchConfig.player, CharacterModel.model7);
        introduction.prepare(dailyChallenge, matchConfig);

        return introduction;
	}

    private void characterLoaded(CharacterModel character)
    {
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        // The model sits at the holder's origin at unit scale, anchored at its bottom centre.
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = Vector3.one;
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }

    public virtual void prepare(DailyMatchChallenge dailyChallenge, MatchConfig matchConfig)
    {
        this.data = dailyChallenge;
        this.matchConfig = matchConfig;

        this.title.text = data.title;
        // When the description is null, the prefab's own text stays.
        if(data.description != null) {
            this.description.text = data.description;
        }
    }

    public virtual void start()
    {
        // start and stop must run in pairs, since each start adds another click handler.
        this.continueButton.OnClick += this.onContinueClicked;
    }
    
    public virtual void stop()
    {
        this.continueButton.OnClick -= this.onContinueClicked;	
    }
    
    private void onContinueClicked()
    {
        enter.dispatch();
    }
    
    public virtual void dispose()
    {
        // Unsubscribes in case the model never arrived, then removes every enter listener.
        CharacterModel.modelCreated.remove(characterLoaded);
        if (enter != null)
            enter.removeAll();
    }
}
