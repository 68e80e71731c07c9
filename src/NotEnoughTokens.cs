/*
 * A pop-up offering to buy a wild card when tokens run out, with the player's character shown
 * beside it. create instantiates the prefab, listens on the static CharacterModel.modelCreated
 * signal, requests the model asynchronously and enables the buy button. Each click dispatches
 * purchaseWildCard.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class NotEnoughTokens : MonoBehaviour
{
    public tk2dUIItem buyButton;
    public Transform characterTransform;
    public Signal0 purchaseWildCard;
    
    public NotEnoughTokens()
    {
        purchaseWildCard = new Signal0();
    }
    
    public static NotEnoughTokens create(PlayerConfig playerConfig)
    {
        NotEnoughTokens notEnoughTokens = (NotEnoughTokens) STUtils.createObject("Components/NotEnoughTokens", typeof(NotEnoughTokens));
        CharacterModel.modelCreated.add(notEnoughTokens.characterLoaded);
        CharacterModel.createAsync(playerConfig, CharacterModel.model5);
        notEnoughTokens.start();
        
        return notEnoughTokens;
    }

    private void characterLoaded(CharacterModel character)
    {
        float scale = 0.725f;
        // Unsubscribes on the first model delivered, so only that model is placed.
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        character.transform.localScale = new Vector3(scale, scale, scale);
        Vector3 position = character.transform.position;
        // Sets the world position, not the local one; y depends on gender.
        position.x = -11.87376f;
        character.transform.position = position;
        float positionY;
        if (character.female == false) {
            positionY = -9.28f;
        } else {
            positionY = -9.31f;
        }
        position = character.transform.position;
        position.y = positionY;
        character.transform.position = position;
        // Anchors the character at bottom centre.
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }

    public virtual void start()
    {
        buyButton.OnClick += new Action(onBuyButtonClicked);
    }

    public virtual void stop()
    {
        buyButton.OnClick -= new Action(onBuyButtonClicked);
    }

    private void onBuyButtonClicked()
    {
        purchaseWildCard.dispatch();
    }

    private void OnDestroy() {
        // Removes the listener in case the panel is destroyed before the model arrives.
        CharacterModel.modelCreated.remove(characterLoaded);
    }
}
