/*
 * Drives the end screen for training matches. It shows a practice result panel with the player's
 * model on the two novice levels and an attribute panel on all other levels. Awake only builds the
 * node, and initializeMessages runs from init after base.init has received the message bus, so the
 * node has to exist by then. waitAtEnd hooks the panel's buttons, and exit unhooks them before it
 * dispatches exitMatch.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FinishTrainingSystem : FinishBaseSystem
{
	private PracticeResult practiceResult;

	private CharacterModel character;

	private AttributeEnhanced attributeEnhanced;

	/// <summary>
	/// True for every level except the two novice ones; it selects the panel and whether a
	/// character model is loaded.
	/// </summary>
	private bool isAttributeEnhancingLevel;

	public FinishTrainingSystem()
    {
    }

	public override void Awake()
	{
		// Stays disabled until the panel or the character model is ready.
		enabled = false;
		var componentWrapper = (FinishComponentWrapper)FindObjectOfType(typeof(FinishComponentWrapper));
		FinishTraining finish = componentWrapper.GetComponent<FinishComponentWrapper>().finish as FinishTraining;
		var participants = componentWrapper.GetComponent<Participants>();
		var audio = componentWrapper.GetComponent<Audio>();
		var matchConfig = componentWrapper.GetComponent<MatchConfigComponent>().matchConfig;
		// A node is built only when every piece was found and the finish is a FinishTraining.
		if (finish != null && ((bool)participants && (bool)audio) && matchConfig != null)
		{
			node = new FinishTrainingNode(finish, participants, audio, matchConfig);
		}
	}

    public override void init(MessageBus messageBus)
    {
        // Store manager and messenger are passed as null; this class uses only the message bus.
        base.init(null, messageBus, null);
        initializeMessages((FinishTrainingNode)node);
    }

	private void initializeMessages(FinishTrainingNode node)
	{
		bool arg = GameModes.isNovice(node.config.id) || GameModes.isNovice2(node.config.id);
		isAttributeEnhancingLevel = !arg;
		// Blur at 0.2, panel fade at 0.4, final wait at 1; a forfeit shifts each step 0.2 earlier,
		// giving 0, 0.2 and 0.8.
		endStates = new List<SequenceState>(new SequenceState[] { new SequenceState(0.2f - ((!node.finish.forfeit) ? 0 : 0.2f), new CallableDelegate(new Action<FinishTrainingNode, double>(blurCourt)), false), new SequenceState(0.4f - ((!node.finish.forfeit) ? 0 : 0.2f), new CallableDelegate(new Action<FinishTrainingNode, double>(showPracticeResult)), true), new SequenceState(1f - ((!node.finish.forfeit) ? 0 : 0.2f), new CallableDelegate(new Action<FinishTrainingNode, double>(waitAtEnd)), false) });
		// On novice levels a practice result is created once; every other case, including a
		// practice result that already exists, creates an attribute panel instead.
		if (!practiceResult && !isAttributeEnhancingLevel)
		{
			practiceResult = PracticeResult.create(node.finish.won, node.config);
            double scoreCardDepth = GameDisplayDepths.scoreCard;
            Vector3 localPosition = practiceResult.transform.localPosition;
            localPosition.z = (float)scoreCardDepth;
            // Vector3 is a struct, so the z change is written back to the transform.
            practiceResult.transform.localPosition = localPosition;
			practiceResult.alpha = 0;
		}
		else
		{
			attributeEnhanced = AttributeEnhanced.create(App.Instance(), node.config.id, node.finish.won, node.finish.forfeit);
            double scoreCardDepth = GameDisplayDepths.scoreCard;
            Vector3 localPosition = attributeEnhanced.transform.localPosition;
            localPosition.z = (float)scoreCardDepth;
            attributeEnhanced.transform.localPosition = localPosition;
            attributeEnhanced.alpha = 0;
		}
		// Attribute levels need no character model, so the component is enabled at once; novice
		// levels wait for characterLoaded.
		if (isAttributeEnhancingLevel)
		{
			enabled = true;
		}
		else
		{
			var config = node.participants.player1.config;
			CharacterModel.modelCreated.add(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
			if (node.finish.won)
			{
				CharacterModel.createAsync(config, CharacterModel.model4);
			}
			else
			{
				CharacterModel.createAsync(config, CharacterModel.model5);
			}
		}
	}

	private void characterLoaded(CharacterModel character)
	{
		// Only the practice result shows the model, so the handler is removed and the model
		// attached only when that panel exists; either way the component is enabled.
		if ((bool)practiceResult)
		{
			CharacterModel.modelCreated.remove(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
			this.character = character;
			practiceResult.person = this.character;
			practiceResult.alpha = 0;
		}
		enabled = true;
	}

	private void blurCourt(FinishTrainingNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}

	private void showPracticeResult(FinishTrainingNode node, double time)
	{
		if (!isAttributeEnhancingLevel)
		{
			// Fades whichever panel this level uses, with alpha = time * 5, e.g. 0.5 at time 0.1.
			practiceResult.alpha = (float)(time * 5);
		}
		else
		{
			attributeEnhanced.alpha = (float)(time * 5);
		}
	}

	protected override void waitAtEnd(FinishTrainingNode node, double time)
	{
		// The attribute panel is shown at full alpha and its continue click leads to exit; the
		// practice branch below is then skipped.
		if (isAttributeEnhancingLevel)
		{
			attributeEnhanced.show();
			attributeEnhanced.alpha = 1;
			attributeEnhanced.continueClicked.add(new CallableDelegate(new Action(exit)));
			return;
		}
		practiceResult.alpha = 1f;
		// Practice result buttons: replay restarts the match and exit goes through exit2.
		practiceResult.replayMatch.add(new CallableDelegate(new Action(replay)));
		practiceResult.exit.add(new CallableDelegate(new Action(exit2)));
	}

    protected override void replay()
    {
        // The fade is added to the practice result's object, and the replay message goes out on
        // the fade's begin signal, at most once through addOnce.
        FadeTransition fadeTransition = ((Component)practiceResult).gameObject.AddComponent<FadeTransition>();
        fadeTransition.begin.addOnce(new CallableDelegate(new Action(() => messageBus.replay.dispatch())));
        StartCoroutine_Auto(fadeTransition.transit(1f, 0f, 0.2f, false));
    }

	private void exit2()
	{
		if (isAttributeEnhancingLevel)
		{
			// On attribute levels, exit is deferred to the panel's continue click instead of
			// running at once.
			attributeEnhanced.continueClicked.add(new CallableDelegate(new Action(exit)));
		}
		else
		{
			exit();
		}
	}

	protected override void exit()
	{
		// Unhooks handlers with fresh wrappers, which equal the added ones because
		// CallableDelegate compares wrapped delegates.
		if ((bool)attributeEnhanced)
		{
			attributeEnhanced.continueClicked.remove(new CallableDelegate(new Action(exit)));
			attributeEnhanced = null;
		}
		if ((bool)practiceResult)
		{
			practiceResult.replayMatch.remove(new CallableDelegate(new Action(replay)));
			practiceResult.exit.remove(new CallableDelegate(new Action(exit2)));
		}
		// The match exit is dispatched after every handler is unhooked.
		messageBus.exitMatch.dispatch();
	}

    public override void dispose()
    {
        // Destroys the practice result's object and empties the step list.
        Destroy(((Component)practiceResult).gameObject);
        endStates.Clear();
    }

	protected override bool won
	{
		get
		{
			return ((FinishTrainingNode)node).finish.won;
		}
	}

	protected override string matchType
	{
		get
		{
			return "Training";
		}
	}

	protected override string flurryGameMode
	{
		get
		{
			return "training";
		}
	}
}
