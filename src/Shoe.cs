/*
 * Holds one shoe's colours, reaction times and running speeds, with separate male and female
 * values and a second "display" set of each. Both constructors first apply hard-coded defaults,
 * guarded so they run at most once. The DataRow constructor then hands off to rowToEntity, which
 * replaces every field with values read from named columns. This leaves the defaults only for
 * instances built without a row.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Shoe {
    /// <summary>
    /// Set once the default block has run, so that block runs at most once per instance.
    /// </summary>
    private bool __ran_ctor__;
    public Shoe() {
        if (__ran_ctor__) return;
        {
            color1 = STCommon.HexToRGB("FF0000");
            color2 = STCommon.HexToRGB("9A1A1A");
            // Float literals widen to double, so 0.15f is stored as about 0.150000006 rather than
            // exactly 0.15. The same holds for the other default values.
            reactionTimeMale = 0.15f;
            reactionTimeFemale = 0.19f;
            runningSpeedMale = 19f;
            runningSpeedFemale = 18.6f;
            displayReactionTimeMale = 0.15f;
            displayReactionTimeFemale = 0.19f;
            displayRunningSpeedMale = 19f;
            displayRunningSpeedFemale = 18.6f;
        }
        __ran_ctor__ = true;
    }
    
    public string id;
    
    public Color color1;
    
    public Color color2;
    
    public double reactionTimeMale;
    
    public double reactionTimeFemale;
    
    public double runningSpeedMale;
    
    public double runningSpeedFemale;
    
    public double displayReactionTimeMale;
    
    public double displayReactionTimeFemale;
    
    public double displayRunningSpeedMale;
    
    public double displayRunningSpeedFemale;
    
    /// <summary>
    /// The defaults are written first and then fully overwritten by rowToEntity. They survive only
    /// if reading the row fails partway through.
    /// </summary>
    public Shoe(DataRow row) {
        if (!__ran_ctor__) {
            {
                color1 = STCommon.HexToRGB("FF0000");
                color2 = STCommon.HexToRGB("9A1A1A");
                reactionTimeMale = 0.15f;
                reactionTimeFemale = 0.19f;
                runningSpeedMale = 19f;
                runningSpeedFemale = 18.6f;
                displayReactionTimeMale = 0.15f;
                displayReactionTimeFemale = 0.19f;
                displayRunningSpeedMale = 19f;
                displayRunningSpeedFemale = 18.6f;
            }
            __ran_ctor__ = true;
        }
        rowToEntity(row);
    }
    
    /// <summary>
    /// Looks up each column by name. The id is coerced to string, and colours arrive as integers
    /// that are converted by STCommon.DecimalToColor. Returns this so a call can be chained.
    /// </summary>
    public virtual Shoe rowToEntity(DataRow row) {
        id = ((string)(RuntimeServices.Coerce(row["id"], typeof(string))));
        color1 = STCommon.DecimalToColor(RuntimeServices.UnboxInt32(row["color1"]));
        color2 = STCommon.DecimalToColor(RuntimeServices.UnboxInt32(row["color2"]));
        reactionTimeMale = RuntimeServices.UnboxDouble(row["reactionTimeMale"]);
        reactionTimeFemale = RuntimeServices.UnboxDouble(row["reactionTimeFemale"]);
        runningSpeedMale = RuntimeServices.UnboxDouble(row["runningSpeedMale"]);
        runningSpeedFemale = RuntimeServices.UnboxDouble(row["runningSpeedFemale"]);
        displayReactionTimeMale = RuntimeServices.UnboxDouble(row["displayReactionTimeMale"]);
        displayReactionTimeFemale = RuntimeServices.UnboxDouble(row["displayReactionTimeFemale"]);
        displayRunningSpeedMale = RuntimeServices.UnboxDouble(row["displayRunningSpeedMale"]);
        displayRunningSpeedFemale = RuntimeServices.UnboxDouble(row["displayRunningSpeedFemale"]);
        return this;
    }
}
