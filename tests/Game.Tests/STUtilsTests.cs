/*
 * Checks three utility paths: building a Shoe from a database row, keeping colours through hex and
 * decimal forms, and the database integrity check. The database tests write throw-away SQLite
 * files in the temp folder and delete them afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class STUtilsTests
{
    [Fact]
    public void AShoeLoadsFromItsConfigRow()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        var database = new SqliteDatabase();
        database.Open(path);
        database.ExecuteQuery("CREATE TABLE shoes (id TEXT PRIMARY KEY, displayOrder INTEGER, color1 INTEGER, color2 INTEGER,"
            + " reactionTimeMale REAL, reactionTimeFemale REAL, runningSpeedMale REAL, runningSpeedFemale REAL,"
            + " displayReactionTimeMale REAL, displayReactionTimeFemale REAL, displayRunningSpeedMale REAL, displayRunningSpeedFemale REAL)");
        // 16711680 is 0xFF0000, which the Shoe reads as Color(1, 0, 0, 1). color2 is checked by
        // converting back to its stored decimal.
        database.ExecuteQuery("INSERT INTO shoes VALUES ('stickSpeed', 2, 16711680, 8421504, 0.15, 0.19, 19, 18.6, 0.15, 0.19, 19, 18.6)");
        // The row is read before the file is closed and deleted, so Shoe works only from the
        // in-memory row.
        DataRow row = database.ExecuteQuery("SELECT * FROM shoes").Rows[0];
        database.Close();
        File.Delete(path);

        var shoe = new Shoe(row);

        Assert.Equal("stickSpeed", shoe.id);
        Assert.Equal(new Color(1, 0, 0, 1), shoe.color1);
        Assert.Equal(8421504, STCommon.ColorToDecimal(shoe.color2));
        Assert.Equal(19, shoe.runningSpeedMale);
        Assert.Equal(0.19, shoe.reactionTimeFemale);
    }

    [Fact]
    public void ColoursKeepTheirValueThroughTheStoredHexForms()
    {
        // AccountStore stores RGBToHex; defaultAvatar reads the hex defaults back with HexToRGB.
        Color skin = STCommon.HexToRGB((string)Defaults.avatarSettings["skinColour"]);
        Assert.Equal("F4B475", STCommon.RGBToHex(skin));
        Assert.Equal(0xF4B475, STCommon.ColorToDecimal(skin));
        // The tk2d "^C" colour code takes RRGGBBAA.
        Assert.Equal("0080FF80", STCommon.RGBAToHex(new Color(0, 128 / 255f, 1, 0.5f)));
    }

    [Fact]
    public void OnlyAnIntactDatabasePassesTheIntegrityCheck()
    {
        string good = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        string broken = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        var database = new SqliteDatabase();
        database.Open(good);
        database.ExecuteQuery("CREATE TABLE settings (id TEXT PRIMARY KEY, value NUMERIC)");
        database.Close();
        // Plain text in a .db file must fail the check.
        File.WriteAllText(broken, "<html>503 Service Unavailable</html>");

        Assert.True(STUtils.IsDatabaseIntegrityOk(good));
        Assert.False(STUtils.IsDatabaseIntegrityOk(broken));
        File.Delete(good);
        File.Delete(broken);
    }
}
