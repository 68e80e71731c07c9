/*
 * Picks the logo sprite for the current game mode and the player's gender. Awake finds the logo
 * and an optional "outline" child and hides the outline. gameMode maps a mode name to Mode, and
 * updateLogo, called once from Start, applies the matching sprite. Calling gameMode after Start
 * has no visible effect until updateLogo runs again.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LogoInit : MonoBehaviour
{
    public tk2dSprite logo;
    public tk2dSprite outline;
    public Mode _mode;
    
    [Serializable]
    public enum Mode : int
    {
        /// <summary>
        /// This is the default value, so a component whose mode was never set shows the live logo.
        /// </summary>
        live = 0,
        tour = 1,
        training = 2,
        stickTennis = 3,
        dailyChallenge = 4,
        exhibition = 5
    }
    
    public virtual void Awake()
    {
        if (!logo)
            logo = gameObject.GetComponent<tk2dSprite>();

        if (!outline)
        {
            Transform GUIoutline = transform.Find("outline");
            if (GUIoutline != null)
            {
                outline = GUIoutline.GetComponent<tk2dSprite>();
                outline.gameObject.SetActive(false);
            }
        }
    }

    public virtual void Start()
    {
        updateLogo();
    }

    /// <summary>
    /// Sets the logo's x and y scale from a boxed float and leaves z unchanged.
    /// </summary>
    public virtual object scale
    {
        set
        {
            Vector3 logoScale = logo.scale;
            logoScale.x = RuntimeServices.UnboxSingle(value);
            logo.scale = logoScale;
            logoScale = logo.scale;
            logoScale.y = RuntimeServices.UnboxSingle(value);
            logo.scale = logoScale;
        }
    }

    public virtual void gameMode(string mode, bool scorecard)
    {
        // An unrecognised name leaves _mode as it was.
        if (mode == "tour")
            _mode = Mode.tour;
        else if (mode == "daily")
            _mode = Mode.dailyChallenge;
        else if (mode == "exhibition")
            _mode = Mode.exhibition;
        else if (mode == "practice" && scorecard == false)
            _mode = Mode.training;
        // "practice" maps to stickTennis with a scorecard and to training without one.
        if (mode == "practice"){
            if (scorecard)
                _mode = Mode.stickTennis;
        }
    }

    public virtual void updateLogo()
    {
        // Gender is read from the player account at the time of the call.
        bool female = App.Instance().storeManager.accountStore.playerAccount.female;
        if (_mode == Mode.tour){
            if(female)
                logo.SetSprite("40_female_logo");
            else
                logo.SetSprite("40_male_logo");
        }
        else if (_mode == Mode.live){
            if(female)
                logo.SetSprite("200_logo_female");
            else
                logo.SetSprite("200_logo_male");
        }
        else if (_mode == Mode.training)
            logo.SetSprite("50_traininglogo");
        else if (_mode == Mode.stickTennis)
            logo.SetSprite("10_logo");
        else if (_mode == Mode.dailyChallenge){
            // Only the daily challenge recolours, rescales and moves the logo and shows the
            // outline; the other branches change only the sprite, so these settings remain if the
            // mode changes later.
            logo.SetSprite("dc_logo_fill");
            logo.color = new Color32(240, 27, 0, 255);
            logo.scale = new Vector3(0.9f, 0.9f, 0.9f);
            logo.transform.localPosition = new Vector3(0.7f, 0.6f, 0);
            if (outline != null){
                outline.scale = new Vector3(0.9f, 0.9f, 0.9f);
                outline.gameObject.SetActive(true);
                outline.SetSprite("dc_logo_outline");
            }
        }
        else if (_mode == Mode.exhibition)
            logo.SetSprite("logo_em");
    }
}
