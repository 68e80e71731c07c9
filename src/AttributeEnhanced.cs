/*
 * Shows the attribute gains after a level, with the player's character model, and animates each
 * raised attribute bar. A create overload instantiates the prefab, sets won, forfeited, app, level
 * name and filteredLevels, then calls init, which runs prepare; only the second overload also
 * calls show. prepare asks trainingService.enhancePlayerAttributes for a config, loads it into
 * attributePanel and requests the model through the static CharacterModel.modelCreated signal. On
 * a win, show schedules computeUpdatedValues, which starts one red-bar coroutine per changed
 * attribute and then releases them together; the continue button dispatches continueClicked and
 * destroys the screen.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public class AttributeEnhanced : MonoBehaviour
{
	public AttributePanel attributePanel;
	public tk2dUIItem continueButton;
	public Transform characterTransform;
	public tk2dTextMesh message;
	public tk2dSprite icon;
	
	public AlphaChannel _alpha;
	
	string completedLevelName;
	
	bool won = true;
	bool forfeited;
	
	App app;
	
	public Signal0 continueClicked = new Signal0();
	/// <summary>
	/// Config returned by enhancePlayerAttributes in prepare; the panel is filled from it, and
	/// computeUpdatedValues compares each panel value against its fields to find the attributes to
	/// animate.
	/// </summary>
	PlayerConfig previousBaseValues;
	
	/// <summary>
	/// Stays true until computeUpdatedValues has started every bar coroutine, so all animateRedBar
	/// loops begin moving on the same frame.
	/// </summary>
	bool animationPaused = true;
	
	public virtual float alpha
	{
		get { return _alpha.alpha; }
		set {  _alpha.alpha = value; }
	}
	
	/// <summary>
	/// In this overload the filter holds just completedLevelName mapped to true, and show is not
	/// called here.
	/// </summary>
	public static AttributeEnhanced create(App app, string completedLevelName, bool won, bool forfeited)
	{
		AttributeEnhanced attributeScreen = null;
		attributeScreen = STUtils.createObject("components/AttributeEnhanced", typeof(AttributeEnhanced)) as AttributeEnhanced;
		attributeScreen.won = won;
		attributeScreen.forfeited = forfeited;
		attributeScreen.app = app;
		attributeScreen.completedLevelName = completedLevelName;
		attributeScreen.filteredLevels = new Dictionary<string,bool>();
		attributeScreen.filteredLevels[completedLevelName] = true;
		attributeScreen.init();
		return attributeScreen;
	}
	/// <summary>
	/// Overload for a caller-supplied level filter; the result always counts as won and not
	/// forfeited, and the screen is made fully opaque and shown at once.
	/// </summary>
	public static AttributeEnhanced create(App app, string completedLevelName, Dictionary<string, bool>filteredLevels)
	{
		AttributeEnhanced attributeScreen = null;
		attributeScreen = STUtils.createObject("components/AttributeEnhanced", typeof(AttributeEnhanced)) as AttributeEnhanced;
		attributeScreen.won = true;
		attributeScreen.forfeited = false;
		attributeScreen.app = app;
		attributeScreen.completedLevelName = completedLevelName;
		attributeScreen.alpha = 1;
		attributeScreen.filteredLevels = filteredLevels;
		attributeScreen.init();
		attributeScreen.show();
		return attributeScreen;
	}
	
	void init()
	{
		prepare();
	}
	
	public virtual void prepare()
	{
		// won takes priority over forfeited; forfeited only chooses between the two losing
		// messages.
		if(won)
			message.text = StringsStore.Get("attributesEnhancedMessage");
		else
			message.text = forfeited ? StringsStore.Get("attributesEnhancedForfietedMessage") : StringsStore.Get("attributesEnhancedLoseMessage");;
		// Subscribed before createAsync so the model's creation is not missed; characterLoaded
		// unsubscribes once it arrives. model4 is used on a win and model5 otherwise.
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createAsync(((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar, won ? CharacterModel.model4 : CharacterModel.model5);
		
		previousBaseValues = app.storeManager.trainingService.enhancePlayerAttributes(filteredLevels);
		attributePanel.setPlayerData(previousBaseValues);
		
		// The checks run in this order and the first match sets the icon; a level matching none
		// keeps the prefab's sprite.
		if(GameModes.isTiming(completedLevelName))
			icon.SetSprite("70_icon_timing");
		else if(GameModes.isService(completedLevelName))
			icon.SetSprite("70_icon_serve");
		else if(GameModes.isPlacement(completedLevelName))
			icon.SetSprite("70_icon_acc");
		else if(GameModes.isBoss(completedLevelName))
			icon.SetSprite("70_icon_boss");
	}
	public virtual void show()
	{
		// On a loss no bars animate and the continue button is wired at once; on a win it is wired
		// only when computeUpdatedValues runs half a second later.
		if (won)
			Invoke("computeUpdatedValues", 0.5f);
		else
			continueButton.OnClick += continueButtonPressed;
	}
	
	public virtual void computeUpdatedValues ()
	{
		GameObject attribute = null;
	    
		float baseValue = 0;
		
		tk2dSlicedSprite enhancedAttributeSprite = null;
		tk2dSlicedSprite playerAttributeSprite = null;
		tk2dTextMesh label = null;
		
		List<AttributePanelValues> attributes = attributePanel.computePanelValues(null, null, false);
		
		// Each attribute type selects the matching base field and panel object; a value that
		// differs from that base is animated to the bar length valueToBar gives for it within its
		// min and max.
		for(int i = 0; i < attributes.Count; i ++)
		{
			AttributePanelValues.AttributeType type = attributes[i].attribute;
			if(type == AttributePanelValues.AttributeType.speed)
			{
				baseValue = (float)previousBaseValues.runSpeed;
				attribute = attributePanel.speed;
			}
			else if(type == AttributePanelValues.AttributeType.serveSpeed)
			{
				baseValue = (float)previousBaseValues.serveSpeed;
				attribute = attributePanel.serveSpeed;
			}
			else if(type == AttributePanelValues.AttributeType.forhandSpeed)
			{
				baseValue = (float)previousBaseValues.forehandSpeed;
				attribute = attributePanel.forhandSpeed;
			}
			else if(type == AttributePanelValues.AttributeType.backhandSpeed)
			{
				baseValue = (float)previousBaseValues.backhandSpeed;
				attribute = attributePanel.backhandSpeed;
			}
			else if(type == AttributePanelValues.AttributeType.reactionTime)
			{
				baseValue =  (float)previousBaseValues.reactionTime;
				attribute = attributePanel.reactionTime;
			}
			else if(type == AttributePanelValues.AttributeType.accuracy)
			{
				baseValue =  (float)previousBaseValues.accuracy;
				attribute = attributePanel.accuracy;
			}
			
			if(baseValue != attributes[i].actual)
			{
				// The panel object's children are found by name; any that is missing stays null,
				// and animateAttribute skips the parts it lacks.
				foreach(Transform child in attribute.transform)
				{
					if(child.name.Equals("IncreasedValue"))
					{
						enhancedAttributeSprite = child.gameObject.GetComponent<tk2dSlicedSprite>();
					}
					else if(child.name.Equals("ActualValue"))
					{
						playerAttributeSprite = child.gameObject.GetComponent<tk2dSlicedSprite>();	
					}
					else if(child.name.Equals("Label"))
					{
						label = child.gameObject.GetComponent<tk2dTextMesh>();
					}
				}
				
				animateAttribute(enhancedAttributeSprite, playerAttributeSprite, label, AttributePanel.valueToBar(attributes[i].actual, attributes[i].min, attributes[i].max));
				// Cleared so a later attribute cannot reuse sprites found for this one.
				enhancedAttributeSprite = null;
				playerAttributeSprite = null;
				label = null;
			}
		}
		// Releases the waiting coroutines first, then lets the player continue.
		animationPaused = false;
		continueButton.OnClick += continueButtonPressed;
	}
	
	public virtual void stop()
	{
		continueButton.OnClick -= continueButtonPressed;
	}
	
	/// <summary>
	/// stop runs first so the handler cannot fire again before Destroy takes effect.
	/// </summary>
	void continueButtonPressed()
	{
		stop();
		continueClicked.dispatch();
		Destroy(gameObject);
	}
	
	
	void characterLoaded(CharacterModel character)
	{
		// Unsubscribes on the first model received, so later models sent on the shared static
		// signal are not attached here.
		CharacterModel.modelCreated.remove(characterLoaded);
		STUtils.AddChild(characterTransform.gameObject, character);
		character.transform.localPosition = Vector3.zero;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0,0.5f);
		_alpha.add(character.gameObject);
	}
	
	Dictionary<string, bool> filteredLevels;
	
	/// <summary>
	/// Turns the increase bar and the label red, and starts the growth coroutine only when both bar
	/// sprites were found.
	/// </summary>
	void animateAttribute (tk2dSlicedSprite enhancedAttributeSprite, tk2dSlicedSprite playerAttributeSprite, tk2dTextMesh label, float scaleValue)
	{
		Color redColor = STCommon.HexToRGB("EF1B00");
		
		if(enhancedAttributeSprite)
		{
			enhancedAttributeSprite.SetSprite("power_red");
		}
		if(label)
		{
			label.color = redColor;
		}
		
		if(enhancedAttributeSprite != null && playerAttributeSprite != null) 
		{
			StartCoroutine(animateRedBar(enhancedAttributeSprite, playerAttributeSprite, scaleValue));
		}
	}
	
	/// <summary>
	/// Grows the red bar's width linearly from the player bar's width to scaleValue over 1.5 times
	/// MenuSideBar.animationDuration, then sets it to exactly scaleValue. For example, going from
	/// 40 to 60 over 0.6 seconds, the width is 50 after 0.3 seconds. The loop also ends early once
	/// the red bar's width has reached scaleValue.
	/// </summary>
	IEnumerator animateRedBar(tk2dSlicedSprite enhancedAttributeSprite, tk2dSlicedSprite playerAttributeSprite, float scaleValue)
	{
		while (animationPaused)
		{
			yield return null;
		}
		
		float currentTime = 0;
		float animationDuration = MenuSideBar.animationDuration * 1.5f;
		
		float baseScale = playerAttributeSprite.dimensions.x;
		float extraScale = scaleValue - playerAttributeSprite.dimensions.x;
		
		// Unit scale, so the dimensions alone decide the drawn width.
		enhancedAttributeSprite.gameObject.transform.localScale = new Vector3(1,1,1);
		
		while(currentTime < animationDuration && enhancedAttributeSprite.dimensions.x < scaleValue) 
		{
			currentTime += Time.deltaTime;
			enhancedAttributeSprite.dimensions = new Vector2((baseScale + ((currentTime/ animationDuration) * extraScale)), enhancedAttributeSprite.dimensions.y);
			yield return null;
		}
		enhancedAttributeSprite.dimensions = new Vector2((baseScale + extraScale), enhancedAttributeSprite.dimensions.y);
	}

	private void OnDestroy() {
		// Removes the listener in case the screen is destroyed before the model arrives.
		CharacterModel.modelCreated.remove(characterLoaded);
	}
}
