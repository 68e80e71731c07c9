/*
 * Base popup that fades in and out through a FadeTransition and catches touches on a large
 * invisible collider behind its content. Awake builds that blocking collider and one vignette
 * overlay. OnEnable records the box colliders present at that moment, adds the transition and
 * starts a fade from 0 to 0 with those colliders disabled. show and hide register one-shot begin
 * and complete handlers and then run the transition coroutine. Colliders turn on when showing
 * begins and off when hiding completes, and background clicks are forwarded only between show
 * completing and hide beginning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class PopUp : MonoBehaviour {
	private FadeTransition transition;		
	private tk2dUIItem backgroudTouch;
	List<GameObject> bgOverlays = new List<GameObject>();
	/// <summary>
	/// Captured only in OnEnable, so colliders added to children afterwards are not switched on and
	/// off by show or hide.
	/// </summary>
	BoxCollider[] colliders;
	
	public readonly Signal0 backgroundTouched = new Signal0();
	
	public readonly Signal0 showBegin = new Signal0();
	public readonly Signal0 showComplete = new Signal0();
	
	public readonly Signal0 hideBegin = new Signal0();
	public readonly Signal0 hideComplete = new Signal0();
	
	/// <summary>
	/// Set as soon as show or hide is called rather than when the fade ends, so toggle during a
	/// fade reverses the latest request.
	/// </summary>
	bool shown = false;
	
	
	public virtual void Awake () {		
		GameObject blockingArea = new GameObject("blockingArea");
		STUtils.AddChild(gameObject, blockingArea);
		blockingArea.transform.localPosition = new Vector3 (blockingArea.transform.localPosition.x, blockingArea.transform.localPosition.y, 0.2f); // move it forward on z a bit
		BoxCollider area = blockingArea.AddComponent<BoxCollider>();
		// A 100 by 100 box, thin on z and centred on the popup, that acts as the touch target for
		// the background.
		area.size = area.size = new Vector3(100f, 100f, 0.1f);
		area.center = Vector3.zero;
		
		backgroudTouch = blockingArea.AddComponent<tk2dUIItem>();
		// Awake runs before OnEnable, so transition is still null here and the setter adds one
		// overlay without calling refresh.
		intensity = 1;
	}
	
	/// <summary>
	/// The value is the number of vignette overlays; the setter adds or removes overlays to reach
	/// it. For example, going from 1 to 3 gives change 2 and adds two, and going from 1 to 0 gives
	/// change -1 and removes one.
	/// </summary>
	public int intensity {
		private get {
			return bgOverlays.Count;
		}
		set {		
			int change = value-intensity;
			int i = 0;
			for (i = 0; i < change; i++) {
				addOverlay();
			}
			for (i = change; i < 0; i++) {
				removeOverlay();
			}
			// refresh runs only when the count actually changed and a FadeTransition already
			// exists.
			if (change != 0 && transition) {
				transition.refresh();
			}
		}
	}
	
	void addOverlay () {
		GameObject background = new GameObject("background");
		
		BitmapSprite.AddSprite("SpriteCollections/Vignette", "vignette", background, 1f);
		STUtils.AddChild(gameObject, background);		
		background.transform.localPosition = new Vector3 (background.transform.localPosition.x, background.transform.localPosition.y, 0.2f); // move it forward on z a bit
		
		bgOverlays.Add(background);
	}
	
	void removeOverlay () {
		// Overlays are removed newest first, mirroring the order addOverlay appends them.
		Destroy(bgOverlays[bgOverlays.Count-1]);
		bgOverlays.RemoveAt(bgOverlays.Count-1);
	}
	
	public virtual void OnEnable () {
		colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		transition = STUtils.AddComponentIfNotAdded(gameObject, typeof(FadeTransition)) as FadeTransition;
		// A transit from 0 to 0 over 0.1 seconds leaves the freshly enabled popup invisible until
		// show is called.
		StartCoroutine(transition.transit(0f,0f, 0.1f, false));
		foreach(BoxCollider collider in colliders) collider.enabled = false;
	}
	
	public void toggle () {
		if (shown) hide();
		else show();
	}
	
	public void show () {
		show(0.1f);
	}

	public void show (float duration) {
		// Re-enabling a disabled component runs OnEnable first, which sets transition before it is
		// used below.
		if (!enabled) enabled = true;
		
		shown = true;
		// addOnce ties these handlers to the next begin and complete only, so show and hide
		// handlers do not pile up across calls.
		transition.begin.addOnce(showBeginFunc);
		transition.complete.addOnce(showCompleteFunc);
		StartCoroutine(transition.transit(0f, 1f, duration, false));
	}
	
	void showBeginFunc () {
		showBegin.dispatch();
		foreach(BoxCollider collider in colliders) collider.enabled = true;
	}
	
	void showCompleteFunc () {
		showComplete.dispatch();
		// Background clicks are wired only after fully fading in, so taps during the fade-in are
		// not forwarded.
		backgroudTouch.OnClick += handleTouchOnBackground;
	}
	
	public void hide () {
		if (!enabled) enabled = true;
		
		shown = false;
		transition.begin.addOnce(hideBeginFunc);
		transition.complete.addOnce(hideCompleteFunc);
		StartCoroutine(transition.transit(1f, 0f, 0.1f, false));
	}
	
	void hideBeginFunc () {
		hideBegin.dispatch();
		// Unhooked as hiding starts, so a tap during the fade-out raises no backgroundTouched.
		backgroudTouch.OnClick -= handleTouchOnBackground;
	}
	
	void hideCompleteFunc () {
		hideComplete.dispatch();
		foreach(BoxCollider collider in colliders) collider.enabled = false;
	}

	void handleTouchOnBackground () {
		backgroundTouched.dispatch();
	}
	
	public virtual void showInstantaneously () {
		// A zero duration is passed to the same transition path as an animated show.
		show(0);
	}
	
	public virtual void Start () {
	}
	
	/// <summary>
	/// Only the four show and hide signals are cleared here; backgroundTouched keeps its listeners.
	/// </summary>
	public virtual void OnDestroy () {
		showBegin.removeAll();
		showComplete.removeAll();
		hideBegin.removeAll();
		hideComplete.removeAll();
	}
}
