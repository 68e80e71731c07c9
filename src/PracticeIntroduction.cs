/*
 * Fills a panel shown before a practice drill. The title and message text come from StringsStore
 * keys built from the match id. It then picks the mode icon and activates one illustration for the
 * drill's mode and level, or, for a boss drill without a boss graphic, loads the opponent's model.
 * create and createForMainMenu build the panel from two different prefabs and both call init,
 * which stores the config and runs prepare. The continue button dispatches the continued signal.
 * The button is subscribed in OnEnable and unsubscribed in OnDisable.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class PracticeIntroduction : MonoBehaviour
{
	private MatchConfig matchConfig;

    public tk2dUIItem continueButton;

    public tk2dTextMesh title;
    public tk2dTextMesh message;
    public tk2dSprite icon;

    public Transform characterTransform;

    public GameObject practiceTiming1;
    public GameObject practiceTiming2;
    public GameObject practiceTiming4;
    public GameObject practicePlacement1;
    public GameObject practicePlacement2;
    public GameObject practicePlacement3;
    public GameObject practicePlacement4;
    public GameObject practicePlacement5;
    public GameObject practiceService1;
    public GameObject practiceService2;
    public GameObject practiceService3;
    public GameObject practiceService4;
    public GameObject practiceService5;
    public GameObject practiceService6;
    public GameObject practiceBoss;

    public GameObject courtOutline;

	/// <summary>
	/// Raised by the continue button. All its listeners are cleared in OnDestroy.
	/// </summary>
	public readonly Signal0 continued = new Signal0();

	public CCText title2;
    public CCText message2;
    public CCText message3;
	public CCText message4;

    public static PracticeIntroduction create(MatchConfig matchConfig)
	{
		PracticeIntroduction pi = null;

		pi = (PracticeIntroduction)STUtils.createObject("components/PracticeIntroduction", typeof(PracticeIntroduction));
		pi.init(matchConfig);
		return pi;
	}

	public static PracticeIntroduction createForMainMenu(MatchConfig matchConfig)
	{
		PracticeIntroduction pi = null;
		
		pi = (PracticeIntroduction)STUtils.createObject("components/PracticeIntroductionForMainMenu", typeof(PracticeIntroduction));
		pi.init(matchConfig);
		return pi;
	}

	public virtual void Awake()
	{
		// Inspector references win. A missing or destroyed Unity object tests false, so only then
		// is the widget looked up by scene name.
		if(!continueButton) continueButton = GameObject.Find("ContinueButton").GetComponent<tk2dUIItem>();
		if(!title) title = GameObject.Find("Title").GetComponent<tk2dTextMesh>();
		if(!message) message = GameObject.Find("Message").GetComponent<tk2dTextMesh>();
		if(!icon) icon = GameObject.Find("Icon").GetComponent<tk2dSprite>();
		if(!courtOutline) courtOutline = GameObject.Find("courtOutline");
	}

	public virtual void init(MatchConfig matchConfig)
	{
		this.matchConfig = matchConfig;
		prepare();
	}

    public virtual void prepare()
    {
		// prepare does nothing until init has supplied a config.
		if(matchConfig == null) return;
		

		// The presence of title2 selects the layout. With it, the heading is "skillTitle" text
		// plus a mode word, and the tk2d title is blanked. Without it, the tk2d title gets "intro"
		// plus the id, so an id X reads the key "introX".
		if(title2 != null)
		{

		title2.Text = StringsStore.Get("skillTitle");
		title.text = string.Empty;
		// Boss is tested first and the chain is else-if, so exactly one mode word is appended and
		// a boss id gets "boss" even if it also matches another mode.
		if (GameModes.isBoss(matchConfig.id)) title2.Text += StringsStore.Get("boss");
			else if (GameModes.isTiming(matchConfig.id)) title2.Text += StringsStore.Get("timing");
			else if (GameModes.isService(matchConfig.id)) title2.Text += StringsStore.Get("service");
			else if (GameModes.isPlacement(matchConfig.id)) title2.Text += StringsStore.Get("placement");
		
		}else title.text = StringsStore.Get("intro"+ matchConfig.id);


		// The three-line message is used only when all three CCText fields are set; for id X it
		// reads "introXc", "introXd" and "introXe". Otherwise the single tk2d message uses
		// "introXb".
		if(message2 != null && message3 != null && message4 != null)
		{
			message2.Text = StringsStore.Get("intro" + matchConfig.id + "c");
	        message3.Text = StringsStore.Get("intro" + matchConfig.id + "d");
			message4.Text = StringsStore.Get("intro" + matchConfig.id + "e");

			message.text = string.Empty;
        }else message.text = StringsStore.Get("intro" + matchConfig.id + "b");

        // The court outline is shown by default; only the boss branch without a boss graphic hides
        // it again.
        courtOutline.SetActive(true);
        bool completed = false;

        if (GameModes.isTiming(matchConfig.id))
        {
            icon.SetSprite("70_icon_timing");

            if (GameModes.isNovice(matchConfig.id))
            {
                practiceTiming1.SetActive(true);
                completed = true;
            }
            else if (GameModes.isIntermediate(matchConfig.id) || GameModes.isAdvance(matchConfig.id)) practiceTiming2.SetActive(true);
            else if (GameModes.isNovice2(matchConfig.id) || GameModes.isIntermediate2(matchConfig.id) || 
				        GameModes.isAdvanced2(matchConfig.id))
            {
                practiceTiming4.SetActive(true);
                completed = (GameModes.isNovice2(matchConfig.id));
            }
        }
        else if (GameModes.isService(matchConfig.id))
        {
            icon.SetSprite("70_icon_serve");
            
			if (GameModes.isNovice(matchConfig.id))
            {
                practiceService1.SetActive(true);
                completed = true;
            }
            else if (GameModes.isNovice2(matchConfig.id))
            {
                practiceService4.SetActive(true);
                completed = true;
            }
			else if (GameModes.isIntermediate(matchConfig.id)) practiceService2.SetActive(true);
            else if (GameModes.isIntermediate2(matchConfig.id)) practiceService5.SetActive(true);
            else if (GameModes.isAdvance(matchConfig.id)) practiceService3.SetActive(true);
            else if (GameModes.isAdvanced2(matchConfig.id)) practiceService6.SetActive(true);
        }
        else if (GameModes.isPlacement(matchConfig.id))
        {
            icon.SetSprite("70_icon_acc");

			if (GameModes.isNovice(matchConfig.id))
            {
                practicePlacement1.SetActive(true);
                completed = true;
            }
			else if (GameModes.isNovice2(matchConfig.id))
            {
                practicePlacement4.SetActive(true);
                completed = true;
            }
            else if (GameModes.isIntermediate(matchConfig.id)) practicePlacement2.SetActive(true);
            else if (GameModes.isIntermediate2(matchConfig.id)) practicePlacement5.SetActive(true);
            else if (GameModes.isAdvance(matchConfig.id) || GameModes.isAdvanced2(matchConfig.id)) practicePlacement3.SetActive(true);
			
        }
        else if(GameModes.isBoss(matchConfig.id))
        {
            icon.SetSprite("70_icon_boss");

            // A prefab with no boss graphic shows the opponent's model instead. It is loaded
            // asynchronously from matchConfig.player, and initCompleted parents it.
            if( practiceBoss == null )
            {
                courtOutline.SetActive(false);
                CharacterModel.modelCreated.add( initCompleted );
                CharacterModel.createAsync( (CommonPlayerConfig)matchConfig.player, CharacterModel.model3 );

            }else
            {
                practiceBoss.SetActive(true);
                completed = true;
            }
        }
    }

    private void initCompleted( CharacterModel character )
	{
		// Unsubscribing on the first model means later modelCreated dispatches are not taken for
		// this panel.
		CharacterModel.modelCreated.remove( initCompleted );

		// The model is parented first, so the scale and position set next are local to
		// characterTransform.
		character.gameObject.transform.parent = characterTransform;

		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector3( 0.5f, 0 );
		character.gameObject.transform.localScale = Vector3.one;           
		character.gameObject.transform.localPosition = Vector3.zero;
	}

    public virtual void OnEnable()
	{
		// This pairs with stop in OnDisable, so disabling and re-enabling the panel keeps a single
		// subscription.
		continueButton.OnClick += onContinueButtonClicked ;
	}

	public virtual void OnDisable()
	{
		this.stop();
	}

	private void stop()
	{
		continueButton.OnClick -= onContinueButtonClicked ;
	}

    public virtual void OnDestroy()
    {            
		// Drops listeners such as PracticeIntroductionView.continueClicked, so nothing stays
		// attached to a destroyed panel.
		continued.removeAll();
        continueButton = null;
        title = null;
        message = null;
        icon = null;
    }

    private void onContinueButtonClicked()
    {
		continued.dispatch();
	}
}
