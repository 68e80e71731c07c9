/*
 * Popup asking the player to rate the game. create instantiates the "Components/RateGame" object
 * and gives it the app; Awake finds its two buttons, and Start wires them and adds one to the
 * "timesRatingShown" setting. Rating stores "ratingComplete" and opens the app store, cancelling
 * just closes; both unhook the buttons, fire closing, and destroy the object once hiding
 * completes, when closing's listeners are cleared.
 */
using System;
using UnityEngine;

[Serializable]
public class RateGame : PopUp
{
    public Signal0 closing;
    private tk2dUIItem cancel;
    private tk2dUIItem rate;
    private App app;
    public RateGame()
    {
        closing = new Signal0();
    }

    public static RateGame create(App app)
    {
        var rateGame = (RateGame)STUtils.createObject("Components/RateGame", typeof(RateGame));
        rateGame.app = app;
        return rateGame;
    }

    public override void Awake()
    {
       
        base.Awake();
        this.cancel = this.gameObject.transform.FindChild("CancelButton").GetComponent<tk2dUIItem>();
        this.rate = this.gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();
        this.intensity = 3;
    }

    public override void Start()
    {
        cancel.OnClick += cancelRating;
        rate.OnClick += createRating;
        var value = app.storeManager.settingsStore.retrieve("timesRatingShown");
        value += 1;
        this.app.storeManager.settingsStore.store("timesRatingShown", value);
    }

    private void createRating()
    {
        this.app.storeManager.settingsStore.store("ratingComplete", 1);
        this.close();
        this.app.openAppStore();
    }

    private void cancelRating()
    {
        this.stop();
        this.close();
    }

    private void close()
    {
        this.stop();
        this.closing.dispatch();
        // The object is destroyed only after the hide finishes, through onPopupHidden.
        this.hideComplete.add(onPopupHidden);
        this.hide();
    }

    public void stop()
    {
        this.cancel.OnClick -= cancelRating;
        this.rate.OnClick -= createRating;
    }

    public void onPopupHidden()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public override void OnDestroy()
    {
        dispose();
        base.OnDestroy();
    }

    public void dispose()
    {
        closing.removeAll();
        closing = null;
    }
}
