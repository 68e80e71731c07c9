/*
 * Builds a tournament entry panel from a prefab and fills it with a two-colour title, a
 * description, a wild-card count and a points line. It also attaches a character model that loads
 * asynchronously. create instantiates the prefab, subscribes characterLoaded to the static
 * CharacterModel.modelCreated signal and starts the load, then copies its arguments into fields
 * and calls start. start wires the play button and writes every text mesh from those fields. A
 * click unhooks the button and dispatches playTournament, and the modelCreated handler is removed
 * both when it first runs and when the panel is destroyed.
 */
using System.Text;
using UnityEngine;

using Object = UnityEngine.Object;

[System.Serializable]
public class PlayTournamentWithWildCard : MonoBehaviour {
	public tk2dUIItem playButton;
	public tk2dTextMesh titleText;
	public tk2dTextMesh descriptionText;
	public tk2dTextMesh wildCardText;
	public tk2dTextMesh numberOfPointsText;
	public Transform characterTransform;
	public Signal0 playTournament = new Signal0();
	
	string title;
	string description;
	int totalWildCards;
	int availableWildCards;
	int numberOfPoints;
	Color color1;
	Color color2;
	
	public static PlayTournamentWithWildCard create (
		string title,
		string description,
		int totalWildCards,
		int availableWildCards,
		int numberOfPoints,
		Color color1,
		Color color2,
		PlayerConfig playerConfig) {
			PlayTournamentWithWildCard c = 
				STUtils.createObject("Components/PlayTournamentWithWildCard", typeof(PlayTournamentWithWildCard)) as PlayTournamentWithWildCard;
			// The handler is registered before createAsync is called, and it removes itself when
			// it runs.
			CharacterModel.modelCreated.add(c.characterLoaded);			
			CharacterModel.createAsync(playerConfig, CharacterModel.model7);
			c.title = title;
			c.description = description;
			c.totalWildCards = totalWildCards;
			c.availableWildCards = availableWildCards;
			c.numberOfPoints = numberOfPoints;
			c.color1 = color1;
			c.color2 = color2;
			// start calls setText, which reads title, the colours and the counts, so it must run
			// after the fields are assigned; with title still null, title.Split would throw.
			c.start();
			return c;
	}
	
	void characterLoaded (CharacterModel character) {
		float scale = 0.65f;		
		// The handler unsubscribes at once, so only the first model reported after create is
		// parented here; any later modelCreated dispatch no longer reaches this panel.
		CharacterModel.modelCreated.remove(characterLoaded); 
		STUtils.AddChild(characterTransform, character);
		character.transform.localScale = new Vector3(scale, scale, scale);
		character.transform.localPosition = new Vector3(-12.01f,
			-9.68f, -10.75f);
		// The loaded character is expected to carry an AnchorPoint; if it has none, GetComponent
		// returns null and this assignment throws.
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f,0);
	}
	
	virtual public void start() {
		playButton.OnClick += onPlayButtonClicked;
		setText();
	}
	
	virtual public void stop() {
		playButton.OnClick -= onPlayButtonClicked;
	}	
		
	void onPlayButtonClicked () {
		// The click handler is removed before dispatching, so repeated taps raise playTournament
		// only once.
		stop();
		playTournament.dispatch();
	}
	
	void setText() {
		// " "[0] is the space character. For "Grand Slam Open", "Grand " gets color1 and "Slam
		// Open " gets color2. A one-word title leaves sb empty, so the color2 marker wraps an
		// empty string.
		string[] titleStings = title.Split(" "[0]);
		string firstHalf = null;
		
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < titleStings.Length; i++) {
			if (i == 0) {
				firstHalf = addColorToString(color1, titleStings[i] ) + " ";	
			}
			else {
				sb.Append(titleStings[i]+" ");
			}
		}
		titleText.text = firstHalf + addColorToString(color2, sb.ToString());
		descriptionText.text = description;
		// The localized format string receives the available count as {0} and the total as {1}.
		wildCardText.text = string.Format(StringsStore.Get("useWildCards"), availableWildCards.ToString(), totalWildCards.ToString());;
		numberOfPointsText.text = StringsStore.Get("maxPointsAvailable") + " " +  numberOfPoints.ToString();
	}
	
	string addColorToString(Color color, string str) {
		// Prefixes str with "^C" and the hex form of color, the inline colour marker the title
		// text relies on.
		return "^C" + STCommon.RGBAToHex(color) + str;	
	}

	/// <summary>
	/// Removes the handler in case the panel is destroyed before any model arrives.
	/// </summary>
	private void OnDestroy() {
		CharacterModel.modelCreated.remove(characterLoaded);
	}
}
