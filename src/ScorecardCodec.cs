/*
 * Extends the reflection-based codec so that, once a scorecard's fields are decoded, its displayed
 * score is refreshed after the whole engine has decoded. Each decode registers decodeComplete,
 * which unregisters itself on its first call and then pushes the restored Participants and match
 * config into the card display.
 */
using System;
using Boo.Lang;
using LitJson;
using UnityEngine;

[System.Serializable]
public class ScorecardCodec : ReflectionObjectCodec
{
	private IEngineCodec engineCodec;
	
	public ScorecardCodec(IEngineCodec engineCodec) {
		this.engineCodec = engineCodec;
	}
	
	public override void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		base.decodeIntoObject(target, @object, codecManager);
		
		engineCodec.decodeComplete.add(decodeComplete);
	}
	
	private void decodeComplete(Engine engine) {
		engineCodec.decodeComplete.remove(decodeComplete);
		
		var scorecardEntity = engine.getEntityByName("scorecard");
		// The card is updated only when the Scorecard, Participants, STDisplay and
		// ScorecardDisplay are all found. Otherwise nothing is redrawn.
		if (scorecardEntity) {
			
			var scorecard = scorecardEntity.GetComponent<Scorecard>();
			var match = engine.getEntityByName("match").GetComponent<Participants>();
			var sTDisplayComponent = scorecardEntity.GetComponent<STDisplay>();
			var matchConfig = scorecardEntity.GetComponent<MatchConfigComponent>().matchConfig;
			
			if (scorecard && match && sTDisplayComponent) {
				
				var cardContent = scorecard.container.card.GetComponent<ScorecardDisplay>();
				if (cardContent) cardContent.setScore(match, matchConfig.gameModeLogoName, matchConfig.gameType.scoreType);
				
			}
			
		}
	}
	
	public override void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		base.decodeIntoProperty(parent, property, @object, codecManager);
		engineCodec.decodeComplete.add(decodeComplete);
	}
}
