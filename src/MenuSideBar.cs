/*
 * Drives a side panel that slides in from the screen edge, fills its content transform with one
 * panel at a time, and slides back out, clearing that content once closed. The slider button
 * toggles it through sideBarButtonClicked, and openSideBarWithMenu opens it with a chosen panel.
 * Both paths share the isOpen, isOpening and isClosing flags: the flags are set when an iTween
 * slide starts and cleared by completion callbacks that iTween finds by method name. pushView and
 * popView instead carry the bar across a view change in App: the object survives the scene load,
 * animates, then destroys itself once App reports the new view loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MenuSideBar : MonoBehaviour
{
	[Serializable]
	[HideInInspector]
	public enum OpenSideBarWithMenuOptions
	{
		Coach,
		EnergyDrink,
		Racquet,
		Shoe,
		None
	}

	/// <summary>
	/// Dispatched from sideBarOpened when the open slide finishes, after isOpen has become true.
	/// </summary>
	[HideInInspectorAttribute]
	public Signal0 onSideBarOpened;

	/// <summary>
	/// Fired before any movement starts, even when the open call then returns early because a slide
	/// is already running.
	/// </summary>
	[HideInInspectorAttribute]
	public Signal0 onSideBarOpenPressed;

	/// <summary>
	/// Dispatched when the close slide finishes, before the content children are destroyed.
	/// </summary>
	[HideInInspectorAttribute]
	public Signal0 onSideBarClosed;

	/// <summary>
	/// Fired on every button press while open, even when backMenu keeps the bar from closing.
	/// </summary>
	[HideInInspectorAttribute]
	public Signal0 onSideBarClosePressed;

	public GameObject blackBackground;

	public Transform content;

	public tk2dUIItem sliderButton;

	public GameObject sliderButtonIcon;

	public GameObject loadingIndicator;

	public GameObject blockingArea;

	/// <summary>
	/// Static, so a change affects every side bar and also the (0.3 + 0.01) × 3 = 0.93 s wait in
	/// openSideBarWithMenu.
	/// </summary>
	[NonSerialized]
	public static float animationDuration = 0.3f;

	[NonSerialized]
	public static float animationDelay = 0.01f;

	/// <summary>
	/// These are local x targets for the iTween slides: the background and the bar move to the Open
	/// values when opening and back to the Close values when closing.
	/// </summary>
	public float backgroundOpenXValue;

	public float backgroundCloseXValue;

	public float closePositionXValue;

	public float openPositionXValue;

	/// <summary>
	/// Handed by reference to every panel created here, so the panels and the bar share one
	/// Hashtable; viewPushed sets it to null.
	/// </summary>
	public Hashtable viewData;

	private string viewName;

	/// <summary>
	/// isOpen turns true only when the open slide completes and false only when the close slide
	/// completes, so during a slide it still shows the previous state; isOpening and isClosing
	/// block a second slide of the same kind while one runs.
	/// </summary>
	private bool isOpen;

	private bool isOpening;

	private bool isClosing;

	private App app;

	/// <summary>
	/// Set by openSideBarWithMenu and read later by openSideBarWithSetMenu, which may run after a
	/// delayed Invoke.
	/// </summary>
	private OpenSideBarWithMenuOptions menuToBeOpened;

	/// <summary>
	/// When not None, a press while open only fires onSideBarClosePressed and leaves the bar open;
	/// loadPreviousMenu uses it to pick the panel to rebuild.
	/// </summary>
	private SideBarBackMenu backMenu;

	/// <summary>
	/// Default slide positions; openPositionXValue gets none here, so it stays 0 unless set on the
	/// component.
	/// </summary>
	public MenuSideBar()
	{
		this.onSideBarOpened = new Signal0();
		this.onSideBarOpenPressed = new Signal0();
		this.onSideBarClosed = new Signal0();
		this.onSideBarClosePressed = new Signal0();
		this.backgroundOpenXValue = -27.14f;
		this.backgroundCloseXValue = -78.9f;
		this.closePositionXValue = 22.66f;
	}

	public virtual void Awake()
	{
		this.isOpen = false;
		this.isOpening = false;
		this.isClosing = false;
		// Awake runs before Start, so the flags and the app reference are ready before the button
		// hooked in Start can call sideBarButtonClicked.
		this.app = App.Instance();
		this.backMenu = SideBarBackMenu.None;
	}

	public virtual void Start()
	{
		this.sliderButton.OnClick += new Action(this.sideBarButtonClicked);
	}

	public virtual void setBackMenu(SideBarBackMenu menu)
	{
		this.backMenu = menu;
	}

	private void sideBarOpened()
	{
		this.isOpening = false;
		this.isOpen = true;
		this.onSideBarOpened.dispatch();
	}

	private void sideBarClosed()
	{
		this.isClosing = false;
		this.isOpen = false;
		this.onSideBarClosed.dispatch();
		// Runs only after the close slide, so the old panel stays visible while sliding out;
		// emptying content here makes room for the next panel.
		IEnumerator enumerator = ((IEnumerable)this.content.transform).GetEnumerator();
		while (enumerator.MoveNext())
		{
			Transform child = (Transform)enumerator.Current;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public virtual void openSideBarWithMenu(OpenSideBarWithMenuOptions menuName)
	{
		MenuSideBar menuSideBar = this;
		this.menuToBeOpened = menuName;
		if (this.isOpen)
		{
			// This starts the close when backMenu is None. It then delays the new panel by 0.93 s,
			// well past the 0.31 s close, so sideBarClosed has already cleared content. The method
			// is looked up by name, so renaming it breaks this call. If backMenu keeps the bar
			// open, the panel is still added after the wait.
			this.sideBarButtonClicked();
			base.Invoke("openSideBarWithSetMenu", (MenuSideBar.animationDuration + MenuSideBar.animationDelay) * 3f);
		}
		else
		{
			this.onSideBarOpenPressed.dispatch();
			menuSideBar.openSideBarWithSetMenu();
		}
	}

	/// <summary>
	/// Builds the panel chosen in menuToBeOpened, then starts the open slide. The isOpening guard
	/// stops a second call during the slide from adding a second panel. With None, no panel is
	/// built and nothing animates, and isOpening stays false.
	/// </summary>
	private void openSideBarWithSetMenu()
	{
		if (this.isOpening)
		{
			return;
		}
		this.isOpening = this.menuToBeOpened != OpenSideBarWithMenuOptions.None;
		SideViewContainer sideViewContainer = null;
		if (this.menuToBeOpened == OpenSideBarWithMenuOptions.Coach)
		{
			BuyCoachPanel buyCoachPanel = (BuyCoachPanel)STUtils.createObject("Components/BuyCoachPanel", typeof(BuyCoachPanel));
			sideViewContainer = buyCoachPanel;
		}
		else if (this.menuToBeOpened == OpenSideBarWithMenuOptions.EnergyDrink)
		{
			EnergyDrinkPanel energyDrinkPanel = (EnergyDrinkPanel)STUtils.createObject("Components/EnergyDrinkPanel", typeof(EnergyDrinkPanel));
			sideViewContainer = energyDrinkPanel;
		}
		else if (this.menuToBeOpened == OpenSideBarWithMenuOptions.Racquet)
		{
			RacquetPanel racquetPanel = (RacquetPanel)STUtils.createObject("Components/RacquetPanel", typeof(RacquetPanel));
			sideViewContainer = racquetPanel;
		}
		else if (this.menuToBeOpened == OpenSideBarWithMenuOptions.Shoe)
		{
			ShoePanel shoePanel = (ShoePanel)STUtils.createObject("Components/ShoePanel", typeof(ShoePanel));
			sideViewContainer = shoePanel;
		}
		if (sideViewContainer != null)
		{
			// Parenting to content makes the panel move with the bar and lets sideBarClosed
			// destroy it later.
			sideViewContainer.gameObject.transform.parent = this.content;
			sideViewContainer.viewData = this.viewData;
			if (this.menuToBeOpened == OpenSideBarWithMenuOptions.Shoe || this.menuToBeOpened == OpenSideBarWithMenuOptions.Racquet)
			{
				Vector3 localPosition = sideViewContainer.gameObject.transform.localPosition;
				// Racquet gets x 0 and Shoe gets x -22.6; only Shoe's z changes, to -5.8, and
				// Racquet keeps its prefab z.
				localPosition.x = ((this.menuToBeOpened != OpenSideBarWithMenuOptions.Racquet) ? -22.6f : 0f);
				localPosition.z = ((this.menuToBeOpened != OpenSideBarWithMenuOptions.Shoe) ? localPosition.z : -5.8f);
				sideViewContainer.gameObject.transform.localPosition = localPosition;
				if (this.menuToBeOpened == OpenSideBarWithMenuOptions.Shoe)
				{
					// Only the first direct child named AttributePanelWithShoes is shifted; if
					// there is none, nothing changes.
					IEnumerator enumerator = ((IEnumerable)sideViewContainer.gameObject.transform).GetEnumerator();
					while (enumerator.MoveNext())
					{
						Transform transform = (Transform)enumerator.Current;
						if (transform.name.Equals("AttributePanelWithShoes"))
						{
							localPosition = transform.localPosition;
							localPosition.x = -50f;
							transform.localPosition = localPosition;
							break;
						}
					}
				}
			}
			// The background and the bar slide with the same time and delay. Only the bar's move
			// has a completion callback, sideBarOpened, found by name on this object, so renaming
			// that method leaves isOpen false.
			iTween.MoveTo(this.blackBackground, new Hashtable
			{
				{
					"x",
					this.backgroundOpenXValue
				},
				{
					"time",
					MenuSideBar.animationDuration
				},
				{
					"delay",
					MenuSideBar.animationDelay
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"linear"
				},
				{
					"looptype",
					"none"
				}
			});
			iTween.MoveTo(base.gameObject, new Hashtable
			{
				{
					"x",
					this.openPositionXValue
				},
				{
					"time",
					MenuSideBar.animationDuration
				},
				{
					"delay",
					MenuSideBar.animationDelay
				},
				{
					"islocal",
					true
				},
				{
					"oncompletetarget",
					base.gameObject
				},
				{
					"oncomplete",
					"sideBarOpened"
				},
				{
					"easetype",
					"linear"
				},
				{
					"looptype",
					"none"
				}
			});
			// The icon turns to 180 on z with no delay while the bar opens; closeSideBar turns it
			// back to 0.
			iTween.RotateTo(this.sliderButtonIcon, new Hashtable
			{
				{
					"time",
					MenuSideBar.animationDuration
				},
				{
					"islocal",
					true
				},
				{
					"z",
					180
				},
				{
					"easetype",
					"linear"
				},
				{
					"looptype",
					"none"
				}
			});
			// blockingArea is optional; when it is set, it is shown while the bar is open and
			// hidden again by closeSideBar.
			if (this.blockingArea != null)
			{
				this.blockingArea.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Opens the bar with the training options list instead of a chosen panel, using the same
	/// animations and isOpening guard as openSideBarWithSetMenu.
	/// </summary>
	private void openSideBar()
	{
		if (this.isOpening)
		{
			return;
		}
		this.isOpening = true;
		SideMenuTrainingOptions sideMenuTrainingOptions = SideMenuTrainingOptions.create(this.viewData);
		sideMenuTrainingOptions.transform.parent = this.content;
		// y is 9.99 when isUserCompletedTraining is true and 9.81 otherwise; x and z are fixed.
		sideMenuTrainingOptions.transform.localPosition = new Vector3(11.95f, (!sideMenuTrainingOptions.isUserCompletedTraining()) ? 9.81f : 9.99f, -20f);
		iTween.MoveTo(this.blackBackground, new Hashtable
		{
			{
				"x",
				this.backgroundOpenXValue
			},
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"delay",
				MenuSideBar.animationDelay
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		iTween.MoveTo(base.gameObject, new Hashtable
		{
			{
				"x",
				this.openPositionXValue
			},
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"delay",
				MenuSideBar.animationDelay
			},
			{
				"islocal",
				true
			},
			{
				"oncompletetarget",
				base.gameObject
			},
			{
				"oncomplete",
				"sideBarOpened"
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		iTween.RotateTo(this.sliderButtonIcon, new Hashtable
		{
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"islocal",
				true
			},
			{
				"z",
				180
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		if (this.blockingArea != null)
		{
			this.blockingArea.SetActive(true);
		}
	}

	/// <summary>
	/// isOpen stays true until sideBarClosed, so repeated presses during the slide reach here and
	/// stop at the isClosing guard.
	/// </summary>
	private void closeSideBar()
	{
		if (this.isClosing)
		{
			return;
		}
		this.isClosing = true;
		iTween.MoveTo(this.blackBackground, new Hashtable
		{
			{
				"x",
				this.backgroundCloseXValue
			},
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"delay",
				MenuSideBar.animationDelay
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		// sideBarClosed, called by name when this slide ends, resets the flags and empties
		// content.
		iTween.MoveTo(base.gameObject, new Hashtable
		{
			{
				"x",
				this.closePositionXValue
			},
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"delay",
				MenuSideBar.animationDelay
			},
			{
				"islocal",
				true
			},
			{
				"oncompletetarget",
				base.gameObject
			},
			{
				"oncomplete",
				"sideBarClosed"
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		iTween.RotateTo(this.sliderButtonIcon, new Hashtable
		{
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"islocal",
				true
			},
			{
				"z",
				0
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
		if (this.blockingArea != null)
		{
			this.blockingArea.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds one panel in content from backMenu, and None builds nothing. The training options
	/// start at x 39, farther out than openSideBar's 11.95, and slideIn animates them. The other
	/// two panels are parented with no position change.
	/// </summary>
	public virtual void loadPreviousMenu()
	{
		if (this.backMenu == SideBarBackMenu.MainMenu)
		{
			SideMenuTrainingOptions sideMenuTrainingOptions = SideMenuTrainingOptions.create(this.viewData);
			sideMenuTrainingOptions.transform.parent = this.content;
			sideMenuTrainingOptions.transform.localPosition = new Vector3(39f, (!sideMenuTrainingOptions.isUserCompletedTraining()) ? 9.81f : 9.99f, -20f);
			sideMenuTrainingOptions.slideIn();
		}
		else if (this.backMenu == SideBarBackMenu.EnergyPanel)
		{
			EnergyPanel energyPanel = (EnergyPanel)STUtils.createObject("Components/EnergyPanel", typeof(EnergyPanel));
			energyPanel.gameObject.transform.parent = this.content;
			energyPanel.viewData = this.viewData;
		}
		else if (this.backMenu == SideBarBackMenu.CustomizeMenu)
		{
			ChangeAppearancePanel changeAppearancePanel = (ChangeAppearancePanel)STUtils.createObject("Components/ChangeAppearancePanel", typeof(ChangeAppearancePanel));
			changeAppearancePanel.gameObject.transform.parent = this.content;
			changeAppearancePanel.viewData = this.viewData;
		}
	}

	/// <summary>
	/// Chooses by isOpen, not by the busy flags: while opening, isOpen is false, so a press
	/// re-enters openSideBar, which stops at its guard but still fires onSideBarOpenPressed.
	/// </summary>
	public virtual void sideBarButtonClicked()
	{
		MenuSideBar menuSideBar = this;
		if (this.isOpen)
		{
			this.onSideBarClosePressed.dispatch();
			if (this.backMenu == SideBarBackMenu.None)
			{
				menuSideBar.closeSideBar();
			}
		}
		else
		{
			this.onSideBarOpenPressed.dispatch();
			menuSideBar.openSideBar();
		}
	}

	/// <summary>
	/// Called by name when pushView's slide ends. The handler is added before pushView, so it is in
	/// place even if App signals during that call; viewPushed clears the transition flag
	/// afterwards.
	/// </summary>
	private void rightToLeftAnimationCompleted()
	{
		BlackFadeTransition.isSideMenuTransition = true;
		this.app.isViewLoaded.add(new Function1(this.viewPushed));
		this.app.pushView(this.viewName, this.viewData);
	}

	private void leftToRightAnimationCompleted()
	{
		this.app.isViewLoaded.add(new Function1(this.viewPoped));
		BlackFadeTransition.isSideMenuTransition = true;
		this.app.popView();
	}

	/// <summary>
	/// This is the final step of both the pushView and the popView sequences. It clears the flag,
	/// unsubscribes and destroys this bar, which DontDestroyOnLoad had kept alive through the load.
	/// </summary>
	private void viewPushed()
	{
		BlackFadeTransition.isSideMenuTransition = false;
		this.app.isViewLoaded.remove(new Function1(this.viewPushed));
		this.viewData = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// After the popped view loads, the bar slides back to the closed x in half the usual time,
	/// 0.15 s, then reuses viewPushed to clean up.
	/// </summary>
	private void viewPoped()
	{
		this.app.isViewLoaded.remove(new Function1(this.viewPoped));
		iTween.MoveTo(base.gameObject, new Hashtable
		{
			{
				"x",
				this.closePositionXValue
			},
			{
				"time",
				MenuSideBar.animationDuration / 2f
			},
			{
				"delay",
				0
			},
			{
				"islocal",
				true
			},
			{
				"oncompletetarget",
				base.gameObject
			},
			{
				"oncomplete",
				"viewPushed"
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
	}

	public virtual void pushSideView(SideViewContainer @object, SideMenuTrainingOptions source)
	{
		// Passes null, so the pushed panel gets no viewData rather than the bar's own.
		this.pushSideView(@object, source, null);
	}

	public virtual void pushSideView(SideViewContainer @object, SideMenuTrainingOptions source, Hashtable viewData)
	{
		// source is optional, and when given only its z changes, to -500. Assigning parent keeps
		// the new panel's world position, so it is not repositioned here.
		if (source != null)
		{
			Vector3 localPosition = source.transform.localPosition;
			localPosition.z = -500f;
			source.transform.localPosition = localPosition;
		}
		@object.gameObject.transform.parent = this.content;
		@object.viewData = viewData;
	}

	public virtual void pushView(string viewName)
	{
		// Keeps this bar alive through the scene change and slides it to x -59;
		// rightToLeftAnimationCompleted then pushes viewName with viewData.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.viewName = viewName;
		iTween.MoveTo(base.gameObject, new Hashtable
		{
			{
				"x",
				-59
			},
			{
				"time",
				MenuSideBar.animationDuration
			},
			{
				"delay",
				MenuSideBar.animationDelay
			},
			{
				"islocal",
				true
			},
			{
				"oncompletetarget",
				base.gameObject
			},
			{
				"oncomplete",
				"rightToLeftAnimationCompleted"
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
	}

	public virtual void pushView(string viewName, object viewData)
	{
		MenuSideBar menuSideBar = this;
		// The cast throws InvalidCastException for an object that is not a Hashtable; null passes
		// through.
		this.viewData = (Hashtable)viewData;
		menuSideBar.pushView(viewName);
	}

	public virtual void popView()
	{
		// Jumps the bar to x -127 and lowers z by 5 before any animation, then slides to -57 in
		// 0.15 s; leftToRightAnimationCompleted pops the view when the slide ends.
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = -127f;
		localPosition.z -= 5f;
		base.transform.localPosition = localPosition;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		// The flag is set here and again in leftToRightAnimationCompleted; viewPushed clears it at
		// the end.
		BlackFadeTransition.isSideMenuTransition = true;
		iTween.MoveTo(base.gameObject, new Hashtable
		{
			{
				"x",
				-57
			},
			{
				"time",
				MenuSideBar.animationDuration / 2f
			},
			{
				"delay",
				0
			},
			{
				"islocal",
				true
			},
			{
				"oncompletetarget",
				base.gameObject
			},
			{
				"oncomplete",
				"leftToRightAnimationCompleted"
			},
			{
				"easetype",
				"linear"
			},
			{
				"looptype",
				"none"
			}
		});
	}

	public virtual void showLoadingIndicator()
	{
		this.loadingIndicator.SetActive(true);
	}

	public virtual void hideLoadingIndicator()
	{
		this.loadingIndicator.SetActive(false);
	}

	public virtual void OnDestroy()
	{
		this.dispose();
	}

	/// <summary>
	/// Called from OnDestroy. It empties and drops only the opened and closed signals, while
	/// onSideBarOpenPressed and onSideBarClosePressed keep their listeners.
	/// </summary>
	public virtual void dispose()
	{
		this.onSideBarOpened.removeAll();
		this.onSideBarOpened = null;
		this.onSideBarClosed.removeAll();
		this.onSideBarClosed = null;
	}
}
