/*
 * Describes a venue: its ids, surface, display names, crowd, umpire and french flags, ambient
 * clips, a bundle url and appearance settings. Two constructors derive url from id through
 * STUtils.constructInGameBundleUrl, and one stores a url given by the caller. isCustom and
 * getVenueIdFromUrl both read url, and dispose drops references so the instance ends up empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VenueConfig {
    /// <summary>
    /// Same guard pattern as the other constructors: empty strings are set first and then replaced
    /// by the arguments.
    /// </summary>
    private bool __ran_ctor__;
    public VenueConfig(string id, string surface, string display1, string display2, bool crowd, bool umpire, bool french, List<AudioClip> ambientSounds) {
        if (!__ran_ctor__) {
            {
                this.id = string.Empty;
                this.surface = string.Empty;
                this.display1 = string.Empty;
                this.display2 = string.Empty;
                url = string.Empty;
            }
            __ran_ctor__ = true;
        }
        this.id = id;
        this.surface = surface;
        this.display1 = display1;
        this.display2 = display2;
        this.crowd = crowd;
        this.umpire = umpire;
        this.french = french;
        this.ambientSounds = ambientSounds;
        // Because url is derived here, isCustom for this instance depends on what
        // constructInGameBundleUrl returns for id.
        url = STUtils.constructInGameBundleUrl(id);
    }
    
    public VenueConfig(string id, string surface, string display1, string display2, bool crowd, bool umpire, bool french) {
        if (!__ran_ctor__) {
            {
                this.id = string.Empty;
                this.surface = string.Empty;
                this.display1 = string.Empty;
                this.display2 = string.Empty;
                url = string.Empty;
            }
            __ran_ctor__ = true;
        }
        this.id = id;
        this.surface = surface;
        this.display1 = display1;
        this.display2 = display2;
        this.crowd = crowd;
        this.umpire = umpire;
        this.french = french;
        // Left null, so code using ambientSounds must check for null, as dispose does.
        ambientSounds = null;
        url = STUtils.constructInGameBundleUrl(id);
    }
    
    public VenueConfig(string id, string surface, string display1, string display2, bool crowd, bool umpire, bool french, List<AudioClip> ambientSounds, string url) {
        if (!__ran_ctor__) {
            {
                this.id = string.Empty;
                this.surface = string.Empty;
                this.display1 = string.Empty;
                this.display2 = string.Empty;
                this.url = string.Empty;
            }
            __ran_ctor__ = true;
        }
        this.id = id;
        this.surface = surface;
        this.display1 = display1;
        this.display2 = display2;
        this.crowd = crowd;
        this.umpire = umpire;
        this.french = french;
        this.ambientSounds = ambientSounds;
        // Stored exactly as given. A null or empty url makes isCustom false.
        this.url = url;
    }
    public VenueConfig() {
        if (__ran_ctor__) return;
        {
            id = string.Empty;
            surface = string.Empty;
            display1 = string.Empty;
            display2 = string.Empty;
            url = string.Empty;
        }
        __ran_ctor__ = true;
    }
    
    public virtual bool isCustom => !string.IsNullOrEmpty(url);
    
    public string id;
    
    public string surface;
    
    public string display1;
    
    public string display2;
    
    public bool crowd;
    
    public bool umpire;
    
    public bool french;
    
    public List<AudioClip> ambientSounds;
    
    public string url;
    
    /// <summary>
    /// None of the constructors set the fields from here down. Until they are assigned, colours
    /// keep the all-zero struct default, strings stay null and bools stay false.
    /// </summary>
    public Color menuBgnColour;
    
    public bool shadow;
    
    public bool netShadow;
    
    public string officials;
    
    public Color backboard;
    
    public Color courtSurface;
    
    public Color courtSurround;
    
    public string surfaceTexture;
    
    public string courtType;
    
    public string linesLogo;
    
    public string scuffMarks;
    
    public string tileImage;
    
    /// <summary>
    /// The tile colours simply mirror courtSurround and courtSurface.
    /// </summary>
    public virtual Color tileBgnColour => courtSurround;
    
    public virtual Color tileCourtColour => courtSurface;
    
    public virtual string getVenueIdFromUrl() {
        string result = string.Empty;
        // Takes the text after the last '/', cuts it at the first '@' and lowercases it, for
        // example "bundles/Clay@hd" gives "clay". With no '/', LastIndexOf gives -1, so the whole
        // string is used.
        if (!string.IsNullOrEmpty(url)) result = url.Substring(url.LastIndexOf("/") + 1).Split(new char[]{'@'})[0].ToLower();
        return result;
    }
    
    /// <summary>
    /// The constructors store the caller's list reference, so Clear also empties that caller's
    /// list. Colours and bools are left as they are. Afterwards url is null, so isCustom is false
    /// and getVenueIdFromUrl returns an empty string.
    /// </summary>
    public virtual void dispose() {
        id = null;
        surface = null;
        display1 = null;
        display2 = null;
        if (ambientSounds != null) {
            ambientSounds.Clear();
            ambientSounds = null;
        }
        url = null;
        officials = null;
        surfaceTexture = null;
        courtType = null;
        linesLogo = null;
        scuffMarks = null;
        tileImage = null;
    }
}
