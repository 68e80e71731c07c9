/*
 * Shows a token reward pop-up with the count, a message, the player's character model and a
 * continue button. create fills both texts from StringsStore, repositions them when
 * is3rdBossMatchPopup is true, requests the model through the static CharacterModel.modelCreated
 * signal and shows the pop-up. Continue unhooks the button, dispatches popupDismissed and hides
 * the pop-up; the object destroys itself only when hiding completes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TokenEarned : MonoBehaviour
{
    public tk2dUIItem continueButton;
    public tk2dTextMesh numberOfTokens;
    public tk2dTextMesh tokenMessageText;
    public Transform characterTransform;
	public Signal0 popupDismissed;
    public PopUp popUp;

    public TokenEarned()
    {
		popupDismissed = new Signal0();
	}
    
	public static TokenEarned create(int numberOfTokens, PlayerConfig playerConfig, bool is3rdBossMatchPopup)
	{
        var tokenComponent = (TokenEarned) STUtils.createObject("Components/TokenEarned", typeof(TokenEarned));
        tokenComponent.popUp = (PopUp) STUtils.AddComponentIfNotAdded(tokenComponent.gameObject, typeof(PopUp));
		tokenComponent.popUp.intensity = 3;
		// Registered once, before show, so destruction waits for the pop-up's hide completion.
		tokenComponent.popUp.hideComplete.addOnce(() => Destroy(tokenComponent.gameObject));
        // For example, 3 tokens gives "3 " followed by the "tokens" entry from StringsStore.
        tokenComponent.numberOfTokens.text = numberOfTokens.ToString() + " " + StringsStore.Get("tokens");
		tokenComponent.tokenMessageText.text = is3rdBossMatchPopup ? StringsStore.Get("progressedToProMessage") : StringsStore.Get("tokenEarned");

        // This variant moves the message to (-3.43, -5.36) and the count to (6.21, -6.88);
        // otherwise the created object's positions stay.
        if (is3rdBossMatchPopup)
        {
            Vector3 positionData = new Vector3(-3.43f, -5.36f, 0.0f);
            tokenComponent.tokenMessageText.gameObject.transform.localPosition = positionData;
            positionData = new Vector3(6.21f, -6.88f, 0.0f);
            tokenComponent.numberOfTokens.gameObject.transform.localPosition = positionData;
        }

        CharacterModel.modelCreated.add(tokenComponent.characterLoaded);
        CharacterModel.createAsync(playerConfig, CharacterModel.model4);
        tokenComponent.popUp.show();
        tokenComponent.start ();
        return tokenComponent;
    }
    
    private void characterLoaded(CharacterModel character) {
        var scale = 0.585f;
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        character.transform.localScale = new Vector3(scale, scale, scale);
        var X = -10.73f;
        var tmp = character.transform.localPosition;
        tmp.x = X;
        character.transform.localPosition = tmp;
        var Y = -9.63f;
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

    private void OnDestroy() {
        CharacterModel.modelCreated.remove(characterLoaded);
    }
    
    /// <summary>
    /// stop runs first so later clicks do nothing, then popupDismissed is dispatched; popUp.hide,
    /// also attached to the button, starts the hide.
    /// </summary>
    private void onContinueButtonClicked()
    {
        stop();
        popupDismissed.dispatch();
    }
}
