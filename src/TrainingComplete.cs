/*
 * Shows a training-complete screen with the player's character and a continue button that fires
 * continueClicked. create builds it from its resource and sets player, then init runs prepare,
 * which requests the model and hooks the button. characterLoaded parents the model under
 * characterTransform and moves that holder for non-female models.
 */
using System;
using UnityEngine;

[Serializable]
public class TrainingComplete : MonoBehaviour
{
    public tk2dUIItem continueButton;
    public CCText message;
    public Transform characterTransform;
    public CommonPlayerConfig player;
    public Signal0 continueClicked;

    public TrainingComplete()
    {
        continueClicked = new Signal0();
    }

    public static TrainingComplete create(CommonPlayerConfig player)
    {
        TrainingComplete comp = null;
        comp = (TrainingComplete) STUtils.createObject("components/TrainingComplete", typeof(TrainingComplete));
        comp.player = player;
        // player must be set before init, since prepare passes it to CharacterModel.createAsync.
        comp.init();
        return comp;
    }
    
    public virtual void Awake() {
        // Falls back to scene objects named ContinueButton and Message when the fields are not
        // assigned.
        if (!continueButton) continueButton = GameObject.Find("ContinueButton").GetComponent<tk2dUIItem>(); 
        if (!message) message = GameObject.Find("Message").GetComponent<CCText>(); 
    }

    public virtual void init() {
        prepare();
    }

    public virtual void prepare() {
        CharacterModel.modelCreated.add(characterLoaded);
        CharacterModel.createAsync(player, CharacterModel.model4);
        continueButton.OnClick += continueButtonClicked;
    }
    
    private void characterLoaded(CharacterModel character) {
        CharacterModel.modelCreated.remove(characterLoaded);
        var alpha = character.gameObject.GetComponent<AlphaChannel>();
        if (alpha) alpha.alpha = 255f;
        STUtils.AddChild(characterTransform, character);
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = Vector3.one;
        // Only non-female models move the holder, to (-13.7, -3, -4) at 1.01 scale; female models
        // keep its existing transform.
        if (!character.female) {
            characterTransform.localPosition = new Vector3(-13.7f, -3f, -4f);
            characterTransform.localScale = Vector3.one * 1.01f;
        }
    }
    
    private void continueButtonClicked()
    {
        // Unhooks before dispatching, so continueClicked fires once per prepare even on repeated
        // clicks.
        continueButton.OnClick -= continueButtonClicked;
        continueClicked.dispatch();
    }

    private void OnDestroy() {
        CharacterModel.modelCreated.remove(characterLoaded);
    }
}
