/*
 * Base for side panels. Awake resets state, takes the first CharacterModel under
 * CharacterTransform and calls prepare, which finds the app and the MenuSideBar. Each enable calls
 * start and, while runBasicAnimation is true, slides the panel to animatedPosition. Disable calls
 * stop only after start has run once. Subclasses override the empty hooks.
 */
using UnityEngine;
using System;
using System.Collections;
[System.Serializable]
public class SideViewContainer : MonoBehaviour
{
	public Hashtable viewData;

	protected App app;
	protected MenuSideBar menuSideBar;
	protected CharacterModel character;
	protected bool runBasicAnimation;
	protected Vector3 animatedPosition = Vector3.zero;
	private bool startCalled;

	public void Awake()
	{
		viewData = null;
		runBasicAnimation =  true;
		startCalled = false;
		// Takes element 0, so the scene needs at least one CharacterModel under
		// CharacterTransform.
		this.character = GameObject.Find("CharacterTransform").GetComponentsInChildren<CharacterModel>()[0];
		this.prepare();
	}

	public void OnEnable(){
	 	this.start();
	 	startCalled = true;
	 	if(runBasicAnimation) this.animateObject();
	}
	public void OnDisable(){
		// Keeps a disable that comes before any enable from calling stop.
		if(startCalled) this.stop();
	}
	public virtual void prepare(){
		app = App.Instance();
		menuSideBar = FindObjectOfType<MenuSideBar>();
	}
	public virtual void start(){
	}
	public virtual void stop(){
	}
	public virtual void dispose(){
	}
	public virtual void OnDestroy(){
	}
	protected virtual void animateOutOfSidebar(int xPos,string onCompleteCallback){
		// Slides the local x to xPos using the sidebar's duration and delay, then iTween calls the
		// method named by onCompleteCallback on this object.
		iTween.MoveTo(gameObject,new Hashtable{
			{"x",xPos},
			{"time",MenuSideBar.animationDuration},
			{"delay",MenuSideBar.animationDelay},
			{"islocal",true},
			{"oncompletetarget",this.gameObject},
			{"oncomplete",onCompleteCallback},
			{"easetype","linear"},
			{"looptype","none"}
			});
	}
	/// <summary>
	/// animatedPosition starts at zero, so unless a subclass changes it, the panel slides to its
	/// parent's origin.
	/// </summary>
	protected virtual void animateObject(){
		iTween.MoveTo(gameObject,new Hashtable{
			{"position",animatedPosition},
			{"time",MenuSideBar.animationDuration},
			{"delay",MenuSideBar.animationDelay},
			{"islocal",true},
			{"easetype","linear"},
			{"looptype","none"}
			});
	}
}
