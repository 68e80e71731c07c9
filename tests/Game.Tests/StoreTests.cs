using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Stores against real database files in a temp data folder, the shipped databases, and the
// encryption the stores key their rows on.
public class StoreTests : IDisposable
{
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "store-tests-" + Guid.NewGuid().ToString("N"));

    public StoreTests()
    {
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        new DBScript().init();
    }

    public void Dispose()
    {
        Directory.Delete(dataFolder, true);
    }

    private static DataTable query(string file, string sql)
    {
        var database = new SqliteDatabase();
        database.Open(STCommon.connectionString + file);
        try
        {
            return database.ExecuteQuery(sql);
        }
        finally
        {
            database.Close();
        }
    }

    [Fact]
    public void TheCurrentMatchRoundTripsThroughTheSettingsDatabase()
    {
        var store = new CurrentMatchStore();
        store.storeMatch(new CurrentMatchData
        {
            matchId = "practiceM2", matchGameMode = "practice", matchGameLevel = 2, matchPlayerId = "youMale",
            matchOpponentId = "coachMale", matchEngineState = "{\"type\":\"match\"}", matchStartTime = 1400000000, seasonId = 3
        });

        CurrentMatchData match = new CurrentMatchStore().retrieve();
        Assert.Equal("practiceM2", match.matchId);
        Assert.Equal(2, match.matchGameLevel);
        Assert.Equal("coachMale", match.matchOpponentId);
        Assert.Equal("{\"type\":\"match\"}", match.matchEngineState);
        Assert.Equal(1400000000, match.matchStartTime);
        Assert.Equal(3, match.seasonId);

        // Clearing the match keeps the season.
        store.clearMatch();
        match = store.retrieve();
        Assert.Null(match.matchId);
        Assert.Equal(3, match.seasonId);
        store.clear();
        Assert.Null(store.retrieve());
    }

    [Fact]
    public void StatementsBindNullAndBoolsAndReportSqlErrors()
    {
        var connection = new SQLConnection(STCommon.connectionString + "test.db");
        var statement = new SQLStatement { sqlConnection = connection, text = "CREATE TABLE t (id TEXT PRIMARY KEY, done BOOLEAN, note TEXT)" };
        statement.execute();
        statement.text = "INSERT INTO t (id, done, note) VALUES (:id, :done, :note)";
        statement.parameters[":id"] = "a";
        statement.parameters[":done"] = true;
        statement.execute();
        statement.text = "SELECT count(*) AS n, note FROM t WHERE done=1";
        statement.execute();
        Assert.Equal(1, statement.getResult().Rows[0]["n"]);
        Assert.Null(statement.getResult().Rows[0]["note"]);

        // A schema probe on a missing column throws the SqliteException the stores catch.
        statement.text = "select points from t;";
        Assert.Throws<SqliteException>(() => statement.execute());

        connection.close();
        connection.close();
        Assert.Null(connection.connection);
        File.Delete(STCommon.connectionString + "test.db");
    }

    [Fact]
    public void OnlyShippedDatabasesAreCopied()
    {
        DBScript.DBCopy("config.db");
        DBScript.DBCopy("missing.db");

        Assert.True(File.Exists(STCommon.connectionString + "config.db"));
        Assert.False(File.Exists(STCommon.connectionString + "missing.db"));
    }

    [Fact]
    public void TheShippedConfigHoldsWhatItsReadersNeed()
    {
        DBScript.DBCopy("config.db");

        var config = new Dictionary<string, object>();
        foreach (DataRow row in query("config.db", "SELECT id, value FROM config").Rows)
        {
            config[(string)row["id"]] = row["value"];
        }
        foreach (string id in new[] { "energyDepleteFactor", "energyRegenerateFactor", "energyRegenerateWaitTime",
            "rewardVideoEnergyRegenerateFactor", "minRecommendedEnergyToPlayTour", "coachAvailableEmailWait",
            "forfeitWaitTimeForInterstitialsSecs", "energyFullNotificationRepeatWaitTimeDays",
            "threeTournamentsNotificationWaitTimeDays", "fourTournamentsNotificationWaitTimeDays",
            "activeTournamentNotificationWaitTimeDays", "rewardVideoRequestTimeoutSecs" })
        {
            Assert.IsType<double>(config[id]);
        }

        var racquet = new Racquet(query("config.db", "SELECT * FROM racquets WHERE id='standard'").Rows[0]);
        Assert.Equal(new Color(1, 0, 0, 1), racquet.highlightColour);
        Assert.Equal(1.0, racquet.powerFactor);
        Assert.Equal("stickBasic", new Shoe(query("config.db", "SELECT * FROM shoes WHERE id='stickBasic'").Rows[0]).id);
        Assert.Single(query("config.db", "SELECT * FROM clothes WHERE id='M_F_standard'").Rows);
        foreach (string tier in new[] { "Standard", "Semi-pro", "Pro", "Expert" })
        {
            Assert.Equal(tier, new Coach(query("config.db", "SELECT * FROM coaches WHERE tier='" + tier + "'").Rows[0]).tier);
        }
        foreach (CoachMessages message in Enum.GetValues(typeof(CoachMessages)))
        {
            string messageId = string.Format("Coach_message_{0}", Convert.ToDouble(message));
            var coachMessage = new CoachMessage(query("config.db", "SELECT * FROM coachMessages WHERE messageId='" + messageId + "'").Rows[0]);
            Assert.Equal(message.ToString(), coachMessage.id);
            Assert.True(coachMessage.closeButton);
        }
    }

    [Fact]
    public void TheShippedPlayersHoldAPracticeLadderForEachGender()
    {
        DBScript.DBCopy("players.db");

        foreach (string player in new[] { "youMale", "youFemale" })
        {
            DataRow you = query("players.db", "SELECT * FROM players WHERE id='" + player + "'").Rows[0];
            Assert.Equal(player == "youFemale", (bool)you["female"]);
            Assert.IsType<double>(you["accuracy"]);
            Assert.IsType<int>(you["timingAccuracy"]);

            List<DataRow> rows = query("players.db", "SELECT * FROM matches WHERE gameMode='practice' AND playerId = '" + player + "' ORDER BY level").Rows;
            Assert.Equal(22, rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                var match = new MatchStoreItem(rows[i]);
                Assert.Equal(i + 1, match.level);
                Assert.Equal(player == "youFemale", GameModes.isFemale(match.id));
                Assert.Single(query("players.db", "SELECT * FROM players WHERE id='" + match.opponentId + "'").Rows);
            }
            Assert.Equal(7, query("players.db", "SELECT * FROM matches WHERE gameMode='practice' AND playerId = '" + player + "' AND level<=7").Rows.Count);
            Assert.NotNull(query("players.db", "SELECT sum(\"reactionTime\") as attributeSum FROM matches WHERE gameMode='practice' AND playerId = '" + player + "'").Rows[0]["attributeSum"]);
        }
    }

    [Fact]
    public void EncryptionIsStableUnderOneKeyAndFailsLoudlyUnderAnother()
    {
        int failures = 0;
        Action failed = () => failures++;
        EncryptionHelper.DecryptionFailed += failed;
        try
        {
            EncryptionHelper.SetPlayerId("101");
            string purchased = EncryptionHelper.EncryptString("purchased");
            Assert.Equal(purchased, EncryptionHelper.EncryptString("purchased"));
            Assert.Equal("purchased", EncryptionHelper.DecryptString(purchased));
            // Plain text is handed back as it is, with no alarm.
            Assert.Equal("12", EncryptionHelper.DecryptString("12"));
            Assert.Equal(0, failures);

            EncryptionHelper.SetPlayerId("202");
            Assert.NotEqual(purchased, EncryptionHelper.EncryptString("purchased"));
            Assert.Equal(purchased, EncryptionHelper.DecryptString(purchased));
            Assert.Equal(1, failures);

            // Player ids use a key of their own that does not follow the current id.
            string id = EncryptionHelper.EncryptPlayerId("101");
            EncryptionHelper.SetPlayerId("");
            Assert.Equal(id, EncryptionHelper.EncryptPlayerId("101"));
            Assert.Equal("101", EncryptionHelper.DecryptPlayerId(id));
            Assert.Equal("", EncryptionHelper.EncryptPlayerId(""));
        }
        finally
        {
            EncryptionHelper.DecryptionFailed -= failed;
        }
    }

    [Fact]
    public void OnlyANewPlayerIdIsAnnounced()
    {
        EncryptionHelper.SetPlayerId("101");
        var announced = new List<string>();
        Action<string> changed = id => announced.Add(id);
        EncryptionHelper.PlayerIdChanged += changed;
        try
        {
            EncryptionHelper.CheckAndSetPlayerId("101");
            EncryptionHelper.CheckAndSetPlayerId("202");
            Assert.Equal(new[] { "202" }, announced);
            // The listener re-encrypts and sets the id itself.
            Assert.Equal("101", EncryptionHelper.getPlayerId());
        }
        finally
        {
            EncryptionHelper.PlayerIdChanged -= changed;
        }
        EncryptionHelper.CheckAndSetPlayerId("303");
        Assert.Equal("303", EncryptionHelper.getPlayerId());
    }
}
