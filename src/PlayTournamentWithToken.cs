/*
 * A panel inviting the player to enter a tournament by spending tokens. It shows a two-colour
 * title, a description, the token cost, the maximum points and the player's character. create
 * stores the texts, numbers and colours, listens on CharacterModel.modelCreated for the model
 * created asynchronously, and calls start, which attaches the play button and writes the texts. A
 * click detaches the button and then dispatches playTournament.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayTournamentWithToken : MonoBehaviour
{
    public tk2dUIItem playButton;
    public tk2dTextMesh titleText;
    public tk2dTextMesh descriptionText;
    public tk2dTextMesh numberOfTokensText;
    public tk2dTextMesh numberOfPointsText;
    public Transform characterTransform;
    public Signal0 playTournament;
    private string title;
    private string description;
    private int numberOfTokens;
    private int numberOfPoints;
    private Color color1;
    private Color color2;
    
    public PlayTournamentWithToken()
    {
        playTournament = new Signal0();
    }
    
    public static PlayTournamentWithToken create(string title, string description, int numberOfTokens, int numberOfPoints, Color color1, Color color2, PlayerConfig playerConfig)
    {
        PlayTournamentWithToken playTournamentWithToken = (PlayTournamentWithToken)STUtils.createObject("Components/PlayTournamentWithToken", typeof(PlayTournamentWithToken));
        CharacterModel.modelCreated.add(playTournamentWithToken.characterLoaded);
        CharacterModel.createAsync(playerConfig, CharacterModel.model3);
        // Null strings become empty, so setText can split and assign them.
        playTournamentWithToken.title = title != null ? title : string.Empty;
        playTournamentWithToken.description = description != null ? description : string.Empty;
        playTournamentWithToken.numberOfTokens = numberOfTokens;
        playTournamentWithToken.numberOfPoints = numberOfPoints;
        playTournamentWithToken.color1 = color1;
        playTournamentWithToken.color2 = color2;
        playTournamentWithToken.start();
        
        return playTournamentWithToken;
    }

    private void characterLoaded(CharacterModel character)
    {
        float scale = 0.9f;
        // Unsubscribes on the first model delivered, so only that model is placed.
        CharacterModel.modelCreated.remove(characterLoaded);
        STUtils.AddChild(characterTransform, character);
        character.transform.localScale = new Vector3(scale, scale, scale);
        float positionX;
        if (character.female == false) {
            // The local x depends on gender; y and z are fixed.
            positionX = -10.79f;
        } else {
            positionX = -11.96f;
        }
        Vector3 position = character.transform.localPosition;
        position.x = positionX;
        character.transform.localPosition = position;
        position = character.transform.localPosition;
        position.y = -9.68f;
        character.transform.localPosition = position;
        position = character.transform.localPosition;
        position.z = -10.75f;
        character.transform.localPosition = position;
        character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
    }

    public virtual void start()
    {
        PlayTournamentWithToken playTournamentWithTokenInstance = this;
        playButton.OnClick += new Action(onPlayButtonClicked);
        playTournamentWithTokenInstance.setText();
    }

    public virtual void stop()
    {
        playButton.OnClick -= new Action(onPlayButtonClicked);
    }

    private void onPlayButtonClicked()
    {
        // Detaching first gives one dispatch per start call.
        stop();
        playTournament.dispatch();
    }

    private void setText()
    {
        PlayTournamentWithToken playTournamentWithTokenInstance = this;
        // Example: the title "Grand Slam Cup" becomes "^C<hex1>Grand " plus "^C<hex2>Slam Cup ",
        // with the first word in color1 and the rest in color2, each word followed by a space. An
        // empty title gives "^C<hex1> ^C<hex2>", and double spaces produce empty words that each
        // add a space.
        string[] splitTitle = title.Split(new char[] { ' ' });
        string firstWordTitle = null;
        StringBuilder rest = new StringBuilder();
        for (int splitTitleIndex = 0; splitTitleIndex < splitTitle.Length; splitTitleIndex++)
        {
            if (splitTitleIndex == 0)
                firstWordTitle = playTournamentWithTokenInstance.addColorToString(color1, splitTitle[splitTitleIndex]) + " ";
            else
                rest.Append(splitTitle[splitTitleIndex] + " ");
        }

        titleText.text = firstWordTitle + playTournamentWithTokenInstance.addColorToString(color2, rest.ToString());
        descriptionText.text = description;
        // Every '#' in the "useTokens" string is replaced by the count; for example, 3 tokens puts
        // "3" in each place.
        numberOfTokensText.text = StringsStore.Get("useTokens").Replace("#", numberOfTokens.ToString());
        numberOfPointsText.text = StringsStore.Get("maxPointsAvailable") + " " + numberOfPoints.ToString();
    }

    private string addColorToString(Color color, string str)
    {
        // Prefixes the text with ^C and the colour's hex form from STCommon.RGBAToHex, as an
        // inline colour code.
        return "^C" + STCommon.RGBAToHex(color) + str;
    }

    private void OnDestroy() {
        // Removes the listener in case the panel is destroyed before the model arrives.
        CharacterModel.modelCreated.remove(characterLoaded);
    }
}
