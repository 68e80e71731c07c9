/*
 * A float-typed counterpart of Shoe that reads the same reaction-time and speed columns from a
 * DataRow but ignores the colours. It has no defaults, so every value comes from rowToEntity
 * during construction.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ShoeData {
    public string id;

    public float reactionTimeMale;

    public float reactionTimeFemale;

    public float runningSpeedMale;

    public float runningSpeedFemale;

    public float displayRunningSpeedMale;

    public float displayRunningSpeedFemale;

    public float displayReactionTimeMale;

    public float displayReactionTimeFemale;

    public ShoeData(DataRow row) => rowToEntity(row);

    /// <summary>
    /// Each column value is unboxed to float, so values read as double lose precision. The column
    /// names match those read by Shoe.
    /// </summary>
    public virtual ShoeData rowToEntity(DataRow row) {
        id = ((string)(RuntimeServices.Coerce(row["id"], typeof(string))));
        reactionTimeMale = RuntimeServices.UnboxSingle(row["reactionTimeMale"]);
        reactionTimeFemale = RuntimeServices.UnboxSingle(row["reactionTimeFemale"]);
        runningSpeedMale = RuntimeServices.UnboxSingle(row["runningSpeedMale"]);
        runningSpeedFemale = RuntimeServices.UnboxSingle(row["runningSpeedFemale"]);
        displayRunningSpeedMale = RuntimeServices.UnboxSingle(row["displayRunningSpeedMale"]);
        displayRunningSpeedFemale = RuntimeServices.UnboxSingle(row["displayRunningSpeedFemale"]);
        displayReactionTimeMale = RuntimeServices.UnboxSingle(row["displayReactionTimeMale"]);
        displayReactionTimeFemale = RuntimeServices.UnboxSingle(row["displayReactionTimeFemale"]);
        return this;
    }
}
