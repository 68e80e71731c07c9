/*
 * Warns the player about low energy before a tour, showing current energy, the time to the next
 * regeneration, and buttons to play, wait, buy or watch a reward video. create and initialize run
 * the same sequence: attach a PopUp, subscribe handlers in start, read the recommended minimum
 * from the config store, then show the popup and fill in its data. setData decides whether play is
 * offered, and it closes the popup at once when energy already reaches the recommended minimum.
 * The energy timer drives refreshes: each completed count calls setData again, which restarts the
 * countdown while energy is below 100.
 */
using System;
using UnityEngine;

[Serializable]
public class EnergyWarningPopup : MonoBehaviour
{
    public HeartEnergyBar heartEnergyBar;
    public Counter energyTimer;
    public RadialEnergyBar radialEnergyBar;
    public tk2dTextMesh warningMessageText;
    public tk2dTextMesh rechargeMessageText;
    public tk2dTextMesh boostMessageText;
    public tk2dTextMesh watchVideoText;
    public tk2dUIItem playButton;
    public tk2dUIItem waitButton;
    public tk2dUIItem energyBuyButton;
    public tk2dUIItem watchVideoButton;
    public CCText energyBuyButtonText;
    public PopUp popUp;
    public string currentTourId;
    public double minRecommendedEnergyToPlayTour;

    public static EnergyWarningPopup create()
    {
        EnergyWarningPopup energyWarningPopup = (EnergyWarningPopup)STUtils.createObject("Components/EnergyWarningPopup", typeof(EnergyWarningPopup));
        energyWarningPopup.popUp = (PopUp)STUtils.AddComponentIfNotAdded(energyWarningPopup.gameObject, typeof(PopUp));
        energyWarningPopup.popUp.intensity = 2;
        energyWarningPopup.start();
        // Read before setDataAndShow because setData compares the user's energy against it.
        energyWarningPopup.minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
        energyWarningPopup.setDataAndShow();
        return energyWarningPopup;      
    }

    public virtual void initialize(string tourId)
    {
        currentTourId = tourId;
        popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
        popUp.intensity = 2;
        start();
        minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve("minRecommendedEnergyToPlayTour");
        setDataAndShow();
    }

    public virtual void setDataAndShow()
    {
        // Shown before data is set, so setData can still hide it right away when energy is already
        // high enough.
        popUp.show();
        setData();
    }

    private void setData()
    {
        //heart energy bar
        double userEnergy = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();       
        double energyReductionRateForCurrentCoach = App.Instance().storeManager.coachService.getEnergyReductionRateForCurrentCoach();

        heartEnergyBar.setEnergyValue(userEnergy);
        setEnergyInfo(userEnergy);

        // Play is offered whenever energy covers one reduction at the current coach's rate.
        if (userEnergy >= energyReductionRateForCurrentCoach)
        {
            playButton.gameObject.SetActive(true);
            warningMessageText.text = StringsStore.Get("lowEnergyMessage");
        }
        else
        {
            playButton.gameObject.SetActive(false);
            warningMessageText.text = StringsStore.Get("noEnergyMessage");
        }

        // The remaining time is treated as seconds and truncated to whole minutes, e.g. 299 gives
        // 4.
        rechargeMessageText.text = StringsStore.Get("energyRechargeMessage") + " " + (int)(App.Instance().storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime() / 60) + " " + StringsStore.Get("minutes");
        boostMessageText.text = StringsStore.Get("energyBoostMessage");
        watchVideoText.text = StringsStore.Get("energyWatchVideoMessage");

        int energyDrinkCount = App.Instance().storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
        // With no drinks the button keeps the text it already has.
        if(energyDrinkCount > 0)
            energyBuyButtonText.Text = StringsStore.Get("useNow");

        if (userEnergy >= minRecommendedEnergyToPlayTour )
        {
            energyTimer.pause();
            hidePopup();
        }
    }
 
    private void energyRegenerateTimeup()
    {
        energyTimer.pause();       
        // Re-running setData refreshes the bars and texts and resets the timer for the next cycle,
        // or hides the popup once energy reaches the recommended minimum.
        setData();
    }

    public virtual void start()
    {
        playButton.OnClick += hidePopup;
        waitButton.OnClick += hidePopup;
        energyBuyButton.OnClick += buyEnergy;
        watchVideoButton.OnClick += watchRewardVideo;
        energyTimer.onCountComplete.add(energyRegenerateTimeup);
    }

    public virtual void stop()
    {
        playButton.OnClick -= hidePopup; ;
        waitButton.OnClick -= hidePopup;
        energyBuyButton.OnClick -= buyEnergy;
        watchVideoButton.OnClick -= watchRewardVideo;       
    }

    private void setEnergyInfo(double userEnergy)
    {
        radialEnergyBar.app = App.Instance();
        radialEnergyBar.gameObject.SetActive(true);
        radialEnergyBar.setEnergyValue(userEnergy);

        // Below 100 the countdown restarts from the time left until the next regeneration, with
        // the full regeneration time as its cycle; otherwise the timer is paused and hidden.
        if (userEnergy < 100)
        {
            energyTimer.gameObject.SetActive(true);
           
            uint NextReGenTime = App.Instance().storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime();
            uint totalReGenTime = (uint)App.Instance().storeManager.energyManagerService.getEnergyRegenerationTime();
            
            energyTimer.resetWithTotalCycleTime((long)NextReGenTime, 0, 1, (float)totalReGenTime);
            energyTimer.resume();
        }
        else
        {
            energyTimer.pause();
            energyTimer.gameObject.SetActive(false);
        }

    }

    private void watchRewardVideo()
    {
        GAManager.logRewardedVideoWatchClickEvent(currentTourId);
        App.Instance().storeManager.rewardVideoService.requestAndShowRewardVideo();
        hidePopup();

    }

    private void hidePopup()
    {
        // Every close path ends here: play, wait, buy, watch video, and a refresh that finds
        // enough energy.
        energyTimer.pause();
        energyTimer.gameObject.SetActive(false);
        popUp.hide();
    }

    private void buyEnergy()
    {
        hidePopup();
    }

    public virtual void OnDestroy()
    {
        // Unity's bool check on the component is false for a destroyed timer, so the listener is
        // removed only while the timer still exists.
        if(energyTimer)
            energyTimer.onCountComplete.remove(energyRegenerateTimeup);
    }
}
