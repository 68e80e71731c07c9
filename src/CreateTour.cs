/*
 * Shows a waiting popup with animated dots and a character model that loads asynchronously. create
 * builds the prefab, adds a PopUp component, subscribes to the static modelCreated signal, starts
 * the model load, shows the popup and starts the dot coroutine. characterLoaded unsubscribes
 * itself and then scales and places the model. hidePopup destroys the object, and OnDestroy
 * unsubscribes in case the model never arrived.
 */
using System.Collections;
using System.Text;
using UnityEngine;

[System.Serializable]
public class CreateTour : MonoBehaviour
{
    public tk2dTextMesh pleaseWaitText;
    public Transform characterTransform;
    public PopUp popUp;
    /// <summary>
    /// The dot count cycles from 0 to maximumNumberOfDots - 1, so the default of 4 shows 0 to 3
    /// dots.
    /// </summary>
    public int maximumNumberOfDots;

    private string textStr;
    private int currentNumberOfDots;

    public CreateTour()
    {
        maximumNumberOfDots = 4;
    }

    public static CreateTour create(PlayerConfig playerConfig)
	{
        CreateTour popup = (CreateTour) STUtils.createObject("Components/CreateTour", typeof(CreateTour));
	    popup.popUp = (PopUp) STUtils.AddComponentIfNotAdded(popup.gameObject, typeof (PopUp));
        popup.popUp.intensity = 3;
        
        // Subscribed before createAsync so a model reported during that call is still caught.
        CharacterModel.modelCreated.add(popup.characterLoaded);
        CharacterModel.createAsync(playerConfig, CharacterModel.model4);
        popup.popUp.show();
	    popup.start();
        return popup;
	}

    private void characterLoaded(CharacterModel character)
    {
        float scaleValue = .6f;
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        // Scales the model to 0.6 and moves it to a fixed local offset, one axis at a time.
        character.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
        float posX = -10.51f, posY = -9.63f, posZ = -10.75f;
        Vector3 pos = character.transform.localPosition;
        pos.x = posX;
        character.transform.localPosition = pos;
        pos = character.transform.localPosition;
        pos.y = posY;
        character.transform.localPosition = pos;
        pos = character.transform.localPosition;
        pos.z = posZ;
        character.transform.localPosition = pos;
        // Anchors the model at its bottom centre.
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }

    public virtual void start() 
    {
        // The base text is captured once, so dots are appended to it each second instead of piling
        // up.
        textStr = pleaseWaitText.text;
        currentNumberOfDots = 0;
        StartCoroutine(addDotsInText());
    }

    public virtual IEnumerator addDotsInText()
    {
        while (true)
        {
            
            StringBuilder dotsStr = new StringBuilder();
            // With the default maximum the count runs 1, 2, 3, 0, 1 and so on.
            currentNumberOfDots = (currentNumberOfDots+1)%maximumNumberOfDots;
            for(int i =0; i<currentNumberOfDots;i++)
            {
                dotsStr.Append(".");
            }

            pleaseWaitText.text = textStr + dotsStr;
            yield return new WaitForSeconds(1f);
        }
    }

    public virtual void hidePopup()
    {
        StopCoroutine(addDotsInText());
        // Destroying the GameObject also ends the coroutines it runs.
        Destroy(gameObject);
    }

    private void OnDestroy() {
        CharacterModel.modelCreated.remove(characterLoaded);
    }
}
