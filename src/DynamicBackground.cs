/*
 * Keeps one persistent coloured background sprite across scenes and fades its colour on request.
 * Instance returns the stored instance, otherwise finds one in the scene, otherwise creates it
 * from a prefab. In Awake the first copy becomes the shared instance. Any later copy marked
 * staticBg hands its sprite and colour to that instance, and every later copy destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Boo.Lang;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(tk2dSprite))]
public class DynamicBackground : MonoBehaviour {
	public tk2dSprite sprite;
	public bool staticBg;
	
	public ColourConfig.Presets colourPreset;
	
	[NonSerialized]
	static DynamicBackground instance;
	
	public virtual void Update() {
		// ExecuteInEditMode makes this run in the editor. isEditor is also true in play mode
		// there, so a preset other than None overrides colours set at runtime in the editor.
		if (Application.isEditor && colourPreset != ColourConfig.Presets.None)//If we are in the editor, update the sprite with a new colour
			this.sprite.color = ColourConfig.presetToColour(this.colourPreset);
	}
	
	public virtual void hide() { 
		this.gameObject.SetActive(false);
	}
	
	public virtual void show() {
		this.gameObject.SetActive(true);
	}
	
	private void removeChild()
	{
		if (this.transform.childCount > 0)
			Destroy(this.transform.GetChild(0).gameObject);
	}

	public virtual void setBackgroundColour(Color colour)
	{
		this.show();
		StartCoroutine(this.changeBackgroundColour(colour));
	}

	/// <summary>
	/// Fades from the current colour over 0.2 s; with 0.05 s frames, t goes 0.25, 0.5, 0.75, 1. The
	/// final assignment lands exactly on the target if time overshoots. A second call mid-fade
	/// starts another fade that runs alongside the first.
	/// </summary>
	IEnumerator changeBackgroundColour(Color newColour)
	{		
		Color oldColour = this.sprite.color;
		float duration = 0.2f;
		float elapsedTime = 0;
		
		while (elapsedTime <= duration)
		{
			elapsedTime += Time.deltaTime;			
			this.sprite.color = Color.Lerp(oldColour,newColour,elapsedTime/duration);
			yield return null;
		}
		
		this.sprite.color = newColour;
	}
	
	static public DynamicBackground Instance() {
		if (instance == null) {
			//Check if the level already has the object, else create one
			instance = UnityEngine.Object.FindObjectOfType(typeof(DynamicBackground)) as DynamicBackground;
			if (instance == null) 
				instance = (DynamicBackground)STUtils.createObject("Backgrounds/DynamicBackground", typeof(DynamicBackground));
		}
		return instance;
	}
	
	public virtual void Awake() {
		if (instance == null) {
			instance = this;
			//it was too behind the gridlayer.
			instance.transform.localPosition = new Vector3(0, 0, 50);
			instance.sprite = instance.gameObject.GetComponent<tk2dSprite>();
			// DontDestroyOnLoad applies only in play mode; in edit mode the object stays a normal
			// scene object.
			if (Application.isPlaying)
				DontDestroyOnLoad(this.gameObject);
		}else {
			// A later copy that is not the instance hands over its look only when staticBg is set,
			// and is destroyed in either case.
			if (instance != this) {
				if (staticBg) {
					sprite = this.gameObject.GetComponent<tk2dSprite>();
					instance.sprite.SetSprite(this.sprite.Collection, this.sprite.GetCurrentSpriteDef().name);
					instance.sprite.color = this.sprite.color;
					instance.show();
				}
				Destroy(this.gameObject);
			}
		}
	}
}
