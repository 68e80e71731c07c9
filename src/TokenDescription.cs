/*
 * Shows a pop-up describing tokens, with the player's character model and a continue button.
 * create builds the object from the TokenDescription resource, ensures it has a PopUp at intensity
 * 3, requests the model asynchronously, shows the pop-up and wires the button. The model arrives
 * through the static CharacterModel.modelCreated signal, which characterLoaded leaves on its first
 * call. Clicking continue both destroys the object and asks the pop-up to hide.
 */
using System;
using UnityEngine;

[Serializable]
public class TokenDescription : MonoBehaviour
{
    public tk2dUIItem continueButton;
    public Transform characterTransform;
    public Signal0 continuePressed;
    public PopUp popUp;

    public TokenDescription()
    {
        continuePressed = new Signal0();
    }
    
    public static TokenDescription create(PlayerConfig playerConfig)
    {
        var tokenComponent = (TokenDescription) STUtils.createObject("Components/TokenDescription", typeof(TokenDescription));
        tokenComponent.popUp = (PopUp) STUtils.AddComponentIfNotAdded(tokenComponent.gameObject, typeof(PopUp));
        tokenComponent.popUp.intensity = 3;
        CharacterModel.modelCreated.add(tokenComponent.characterLoaded);
        CharacterModel.createAsync(playerConfig, CharacterModel.model3);
        tokenComponent.popUp.show();
        tokenComponent.start();
        return tokenComponent;
    }
    
    /// <summary>
    /// Female models get scale 0.75 and others 0.73, then are placed at local position (-9.69,
    /// -9.66, -10.75) under characterTransform with anchor (0.5, 0).
    /// </summary>
    private void characterLoaded(CharacterModel character) {
        var scale = character.female ? 0.75f : 0.73f;
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        character.transform.localScale = new Vector3(scale, scale, scale);
        var X = -9.69f;
        var tmp = character.transform.localPosition;
        tmp.x = X;
        character.transform.localPosition = tmp;
        var Y = -9.66f;
        tmp = character.transform.localPosition;
        tmp.y = Y;
        character.transform.localPosition = tmp;
        var Z = -10.75f;
        tmp = character.transform.localPosition;
        tmp.z = Z;
        character.transform.localPosition = tmp;
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }
    
    public virtual void start() {
        continueButton.OnClick += onContinueButtonClicked;
        continueButton.OnClick += popUp.hide;
    }
    
    public virtual void stop() {
        continueButton.OnClick -= onContinueButtonClicked;
        continueButton.OnClick -= popUp.hide;
    }
    
    private void onContinueButtonClicked() => Destroy(gameObject);

    /// <summary>
    /// Also leaves the static signal here, since destruction can come before the model arrives and
    /// characterLoaded has not run.
    /// </summary>
    private void OnDestroy() {
        CharacterModel.modelCreated.remove(characterLoaded);
    }
}
