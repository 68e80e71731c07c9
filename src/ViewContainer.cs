using System;
using UnityEngine;

/// <summary>
/// Base of every screen controller. App finds it on the scene object "&lt;view&gt;Controller". A loaded
/// view prepares itself in Awake but stays disabled until App enables it after the fade; enabling
/// starts it and disabling stops it. The back button and the device's back key reach
/// handleBackButton.
/// </summary>
[Serializable]
public class ViewContainer : MonoBehaviour
{
	public tk2dUIItem backButton;

	// Read by App before it shows the view; views that load more in the background set it later.
	[NonSerialized]
	public bool prepared;

	protected App app;
	protected MenuSideBar menuSideBar;
	private bool startCalled;

	/// <summary>
	/// Disables itself before prepare, since Start never runs on a disabled component and App enables
	/// the view only once it is prepared.
	/// </summary>
	public void Awake()
	{
		enabled = false;
		prepare();
	}

	public void OnEnable()
	{
		start();
		startCalled = true;
	}

	public void OnDisable()
	{
		// stop() runs only after start() has run.
		if (startCalled) stop();
	}

	public virtual void prepare()
	{
		app = App.Instance();
		menuSideBar = FindObjectOfType<MenuSideBar>();
		prepared = true;
	}

	public virtual void start()
	{
		if (backButton != null) backButton.OnClick += handleBackButton;
	}

	public virtual void stop()
	{
		if (backButton != null) backButton.OnClick -= handleBackButton;
	}

	public virtual void dispose()
	{
	}

	/// <summary>
	/// Escape is the device's back key.
	/// </summary>
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) handleBackButton();
	}

	public virtual void handleBackButton()
	{
	}

	public virtual void enterBackground()
	{
	}

	public virtual void returnFromBackground()
	{
	}

	protected virtual void setBackgroundColour(Color colour)
	{
		DynamicBackground.Instance().setBackgroundColour(colour);
	}

	protected virtual void showBackground()
	{
		DynamicBackground.Instance().show();
	}

	protected virtual void hideBackground()
	{
		DynamicBackground.Instance().hide();
	}
}
