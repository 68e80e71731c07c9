/*
 * Each test runs in a fresh temp data folder, with the process-wide paths, culture and player id
 * saved into fields, pointed at that folder and the build output, then put back in Dispose. The
 * execute, query and columns helpers reach the SQLite files directly, without the stores, either
 * to write a table in an older layout or to read raw rows and schema. Stores are built and rebuilt
 * through start, so a value written through one set of stores is read back by another over the
 * same files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Stores against real database files in a temp data folder, the shipped databases, and the
// encryption the stores key their rows on. The round trips go through App.init, which builds
// StoreManager and every store over the data folder; a restart builds them again over the same
// folder.
[Collection("Engine")]
public class StoreTests : IDisposable
{
    /// <summary>
    /// The "N" format is 32 hex digits without hyphens, so every test instance gets a folder of its
    /// own.
    /// </summary>
    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "store-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initialisers run before the constructor body, so these hold the values from before
    /// this test changed them.
    /// </summary>
    private readonly string persistentDataPath = Application.persistentDataPath;
    private readonly string streamingAssetsPath = Application.streamingAssetsPath;
    private readonly string resourcesFolder = EngineLoop.resourcesFolder;
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Saved because the tests change the static player id through SetPlayerId, savePlayer and
    /// CheckAndSetPlayerId, and it would otherwise carry into later tests.
    /// </summary>
    private readonly string playerId = EncryptionHelper.getPlayerId();

    public StoreTests()
    {
        EngineLoop.reset();
        // With the invariant culture, numbers are formatted and parsed with '.' as the decimal
        // point whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineLoop.resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // xUnit builds a new instance for each test, so this set-up runs against each test's own
        // folder.
        new DBScript().init();
    }

    public void Dispose()
    {
        EngineLoop.reset();
        Application.persistentDataPath = persistentDataPath;
        Application.streamingAssetsPath = streamingAssetsPath;
        EngineLoop.resourcesFolder = resourcesFolder;
        CultureInfo.CurrentCulture = culture;
        EncryptionHelper.SetPlayerId(playerId);
        // A folder that cannot be deleted is left behind instead of failing the test in its
        // cleanup.
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }

    /// <summary>
    /// Starts the App over the data folder (again, for a restart) and hands back its stores.
    /// </summary>
    private static StoreManager start()
    {
        EngineLoop.reset();
        // A second call builds every store again over files already written, which is what the
        // tests treat as a restart.
        App.Instance().init();
        return App.Instance().storeManager;
    }

    /// <summary>
    /// Opens its own connection per call and closes it afterwards; each (name, value) pair is bound
    /// by its name as written in the SQL, ':' prefix included.
    /// </summary>
    private static void execute(string file, string sql, params (string name, object value)[] parameters)
    {
        var connection = new SQLConnection(STCommon.connectionString + file);
        var statement = new SQLStatement { sqlConnection = connection, text = sql };
        foreach (var parameter in parameters) statement.parameters[parameter.name] = parameter.value;
        statement.execute();
        connection.close();
    }

    private static List<string> columns(string file, string table)
    {
        return query(file, "PRAGMA table_info(" + table + ")").Rows.Select(row => (string)row["name"]).ToList();
    }

    /// <summary>
    /// The DataTable is handed back after Close has run in finally, so callers read it without an
    /// open connection; Close also runs when the query throws.
    /// </summary>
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

        // A second, fresh store reads the match, so the values come from the settings database and
        // not from the first store's memory.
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
        // After clearMatch the match id is null while seasonId is still 3; clear then removes the
        // row, and retrieve gives null.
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
        // ":note" is never given a value, and the row reads back with a null note.
        statement.parameters[":id"] = "a";
        statement.parameters[":done"] = true;
        statement.execute();
        statement.text = "SELECT count(*) AS n, note FROM t WHERE done=1";
        statement.execute();
        // Compared with the int 1 as an object, so the count must come back boxed as an Int32, not
        // a long.
        Assert.Equal(1, statement.getResult().Rows[0]["n"]);
        Assert.Null(statement.getResult().Rows[0]["note"]);

        // A schema probe on a missing column throws the SqliteException the stores catch.
        statement.text = "select points from t;";
        Assert.Throws<SqliteException>(() => statement.execute());

        connection.close();
        // A second close must not throw, and after it the wrapped connection is null.
        connection.close();
        Assert.Null(connection.connection);
        File.Delete(STCommon.connectionString + "test.db");
    }

    [Fact]
    public void OnlyShippedDatabasesAreCopied()
    {
        DBScript.DBCopy("config.db");
        // A name with no shipped file is skipped without throwing and leaves nothing in the data
        // folder.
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
            // Every listed setting must come back from SQLite as a double, not as an integer or
            // text.
            Assert.IsType<double>(config[id]);
        }

        var racquet = new Racquet(query("config.db", "SELECT * FROM racquets WHERE id='standard'").Rows[0]);
        // The standard racquet's highlight is opaque red: red 1, green 0, blue 0, alpha 1.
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
            // The id comes from the member's numeric value: a member whose value is 3 converts to
            // the double 3, which formats as "Coach_message_3" under the invariant culture.
            string messageId = string.Format("Coach_message_{0}", Convert.ToDouble(message));
            var coachMessage = new CoachMessage(query("config.db", "SELECT * FROM coachMessages WHERE messageId='" + messageId + "'").Rows[0]);
            // The row found through the numeric id must name the same enum member.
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
            // youFemale is female and youMale is not; accuracy is stored as a double and
            // timingAccuracy as an integer.
            Assert.Equal(player == "youFemale", (bool)you["female"]);
            Assert.IsType<double>(you["accuracy"]);
            Assert.IsType<int>(you["timingAccuracy"]);

            List<DataRow> rows = query("players.db", "SELECT * FROM matches WHERE gameMode='practice' AND playerId = '" + player + "' ORDER BY level").Rows;
            // Each gender has 22 practice matches whose levels run 1 to 22 without gaps, in ORDER
            // BY level order.
            Assert.Equal(22, rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                var match = new MatchStoreItem(rows[i]);
                Assert.Equal(i + 1, match.level);
                // Each match id's gender, as GameModes.isFemale reads it, matches the player it
                // belongs to.
                Assert.Equal(player == "youFemale", GameModes.isFemale(match.id));
                // Every opponent in the ladder has exactly one row in the players table.
                Assert.Single(query("players.db", "SELECT * FROM players WHERE id='" + match.opponentId + "'").Rows);
            }
            // Also checked in SQL: level<=7 must select exactly the seven lowest levels.
            Assert.Equal(7, query("players.db", "SELECT * FROM matches WHERE gameMode='practice' AND playerId = '" + player + "' AND level<=7").Rows.Count);
            // SQLite's sum gives NULL when every value is NULL, so at least one practice match
            // carries a reactionTime.
            Assert.NotNull(query("players.db", "SELECT sum(\"reactionTime\") as attributeSum FROM matches WHERE gameMode='practice' AND playerId = '" + player + "'").Rows[0]["attributeSum"]);
        }
    }

    [Fact]
    public void EncryptionIsStableUnderOneKeyAndFailsLoudlyUnderAnother()
    {
        // Counts DecryptionFailed raised on the static helper; it stays 0 while text decrypts
        // under its own key.
        int failures = 0;
        Action failed = () => failures++;
        EncryptionHelper.DecryptionFailed += failed;
        try
        {
            EncryptionHelper.SetPlayerId("101");
            string purchased = EncryptionHelper.EncryptString("purchased");
            // Under one key encryption is deterministic: the same text gives the same output twice
            // and decrypts back.
            Assert.Equal(purchased, EncryptionHelper.EncryptString("purchased"));
            Assert.Equal("purchased", EncryptionHelper.DecryptString(purchased));
            // Plain text is handed back as it is, with no alarm.
            Assert.Equal("12", EncryptionHelper.DecryptString("12"));
            Assert.Equal(0, failures);

            EncryptionHelper.SetPlayerId("202");
            Assert.NotEqual(purchased, EncryptionHelper.EncryptString("purchased"));
            // Under another key the old ciphertext is handed back unchanged, and DecryptionFailed
            // fires once.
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
            // Unsubscribed in finally, since the event is static and would keep counting in later
            // tests.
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
            // Passing the current id announces nothing; only "202" reaches the listener.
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
        // With no listener attached, the new id is set directly.
        EncryptionHelper.CheckAndSetPlayerId("303");
        Assert.Equal("303", EncryptionHelper.getPlayerId());
    }

    [Fact]
    public void SettingsSurviveANewSettingsStoreOverTheSameFile()
    {
        SettingsStore settings = start().settingsStore;
        // A stored value outlives its default, a fraction keeps its point and a quote its text.
        settings.store("soundVolume", 0.25);
        settings.storeString("exhibitionEvent", "Ann's cup");
        // Keys and values are paired by position, so exhibitionEvent is overwritten from "Ann's
        // cup" to "final".
        settings.storeStrings(new[] { "buildURL", "exhibitionEvent" }, new[] { "http://127.0.0.1/build", "final" });

        var reopened = new SettingsStore();
        Assert.Equal(0.25, reopened.retrieve("soundVolume"));
        Assert.Equal("http://127.0.0.1/build", reopened.retrieveString("buildURL"));
        Assert.Equal("final", reopened.retrieveString("exhibitionEvent"));
        // soundToggle was never stored, and a store over the same file reads it as 1.0.
        Assert.Equal(1.0, reopened.retrieve("soundToggle"));
    }

    [Fact]
    public void ThePlayerIsStoredUnderAnEncryptedIdAndReadBackPlainAfterARestart()
    {
        start().accountStore.savePlayer(new STPlayer
        {
            playerId = "42", displayName = "Ann", avatar = new STAvatar { female = true, hairStyle = "long", headGear = CharacterConfig.none }
        });

        // The default player's row is replaced by one whose id is encrypted.
        object stored = Assert.Single(query("account.db", "SELECT playerId FROM player").Rows)["playerId"];
        // The stored id equals a fresh EncryptPlayerId("42"), so the player-id encryption gives
        // the same output for the same id.
        Assert.Equal(EncryptionHelper.EncryptPlayerId("42"), stored);
        Assert.NotEqual("42", stored);

        // Clearing the current id before the restart shows that start-up itself sets it back from
        // the stored player.
        EncryptionHelper.SetPlayerId("");
        AccountStore accounts = start().accountStore;
        PlayerAccount player = accounts.isLoggedIn();
        Assert.Equal("42", player.playerId);
        Assert.Equal("42", EncryptionHelper.getPlayerId());
        Assert.Equal("Ann", player.displayName);
        Assert.True(player.female);
        Assert.Equal("long", accounts.retrievePlayerAvatar().hairStyle);
    }

    [Fact]
    public void APracticeResultAndItsSyncFlagAreReadBackAfterARestart()
    {
        start().progressStore.storePractice(new BestResultPractice
        {
            matchId = "club2", attempts = 3, stars = 2, complete = true, playerScore = new List<int> { 6, 7 }, opponentScore = new List<int> { 4, 5 }
        });

        ProgressStore progress = start().progressStore;
        BestResultPractice practice = progress.retrievePractice("club2");
        Assert.Equal(3, practice.attempts);
        Assert.Equal(2, practice.stars);
        Assert.True(practice.complete);
        Assert.Equal(new[] { 6, 7 }, practice.playerScore);
        Assert.Equal(new[] { 4, 5 }, practice.opponentScore);
        // With club2 complete as the only practice result, the training level reads Intermediate.
        Assert.Equal(ProgressStore.TrainingLevel.Intermediate, progress.getCurrentTrainingLevel());
        // The result is still unsynced, so it is listed once for syncing as a TrainingResult.
        Assert.Equal("club2", ((TrainingResult)Assert.Single(progress.retrievePracticeForSyncing())).matchId);

        progress.markPracticeSynced("club2", false);
        progress = start().progressStore;
        // With nothing left to sync the store returns null, not an empty list, and the result
        // itself is kept.
        Assert.Null(progress.retrievePracticeForSyncing());
        Assert.True(progress.retrievePractice("club2").complete);
    }

    [Fact]
    public void PurchasesAreReEncryptedForTheSignedInPlayerAndReadBackAfterARestart()
    {
        StoreManager stores = start();
        string item = (string)AppConfig.IAPIds["M_3"];
        var purchases = (PurchaseStoreEncryptedDb)stores.purchaseStore.getPurchaseStore();
        purchases.purchase(item);
        stores.energyManagerService.AwardEnergyDrinks(3);
        // The purchase's row id under the key in force before anyone signs in.
        string anonymousRow = EncryptionHelper.EncryptString(item);

        // Signing in changes the key: the rows are written again under the new player's id.
        stores.accountStore.savePlayer(new STPlayer { playerId = "42" });
        // Saving a player with an id makes that id the current encryption key.
        Assert.Equal("42", EncryptionHelper.getPlayerId());

        stores = start();
        Assert.True(stores.purchaseStore.isPurchased("M_3"));
        // The energy drinks are still counted after the rows were written again under the new key.
        Assert.Equal(3, stores.energyManagerService.getCurrentUserEnergyDrinkCount());
        List<string> ids = query("data.db", "SELECT id FROM data").Rows.Select(row => (string)row["id"]).ToList();
        // The data table holds the item encrypted under the new player's key, and neither the
        // anonymous form nor the plain id.
        Assert.Contains(EncryptionHelper.EncryptString(item), ids);
        Assert.DoesNotContain(anonymousRow, ids);
        Assert.DoesNotContain(item, ids);
    }

    [Fact]
    public void AnOldAccountDatabaseGainsItsMissingColumnsAndKeepsItsPlayer()
    {
        // The account file as an older build left it: no names or coach for the player, no points
        // for followed friends.
        execute("account.db", "CREATE TABLE player ( displayName TEXT, playerId TEXT PRIMARY KEY, trophy TEXT, playerGender TEXT, "
            + "isAnonymous BOOLEAN, isGarteNoAccount BOOLEAN DEFAULT 0, syncRequired BOOLEAN DEFAULT 0, switchTourSyncRequired BOOLEAN DEFAULT 0, "
            + "displayNameSyncRequired BOOLEAN DEFAULT 0, onlineProfile TEXT )");
        execute("account.db", "CREATE TABLE friends ( type TEXT, following BOOLEAN DEFAULT 0, displayName TEXT, playerId TEXT, trophy TEXT, "
            + "onlineProfile TEXT, sex TEXT, handed TEXT, backhandHands INTEGER, hairStyle TEXT, headGear TEXT, skinColour TEXT, hairColour TEXT, "
            + "hatColour TEXT, clothes TEXT, racquet TEXT, shoes TEXT, PRIMARY KEY ( type, playerId ) )");
        // The avatar and trophies tables use the store's current scripts, so only player and
        // friends are in the old layout.
        execute("account.db", AccountStore.createScriptAvatar);
        execute("account.db", AccountStore.createScriptTrophies);
        // The player row carries its id encrypted as the store writes it, and a false isAnonymous.
        execute("account.db", "INSERT INTO player (displayName, playerId, playerGender, isAnonymous) VALUES (:name, :id, :gender, :anonymous)",
            (":name", "Ann"), (":id", EncryptionHelper.EncryptPlayerId("42")), (":gender", "male"), (":anonymous", false));

        AccountStore accounts = start().accountStore;
        // The player table, as the store reads it, must now include firstName, lastName and coach.
        Assert.Superset(new HashSet<string> { "firstName", "lastName", "coach" }, new HashSet<string>(columns("account.db", "player")));
        Assert.Superset(new HashSet<string> { "points", "previousPoints" }, new HashSet<string>(columns("account.db", "friends")));
        // The player row written before the columns were added is still found and logged in.
        Assert.Equal("42", accounts.isLoggedIn().playerId);

        // Writes into each added column, then a restart must read the values back from the file.
        accounts.updatePlayerFirstNameAndLastName("Ann", "Smith");
        accounts.updatePlayerCoach("Pro");
        accounts.insertFollowedPlayer(new STFriend
        {
            following = true, points = 250, previousPoints = 200,
            player = new STPlayer { playerId = "7", displayName = "Bob", avatar = new STAvatar { hairStyle = "short", headGear = CharacterConfig.none } }
        });

        accounts = start().accountStore;
        PlayerAccount player = accounts.isLoggedIn();
        Assert.Equal("Smith", player.lastName);
        Assert.Equal("Pro", player.coach);
        // The followed player inserted above is the only one stored, with its points and
        // previousPoints intact.
        STFriend friend = Assert.Single(accounts.loadFollowedPlayers());
        Assert.Equal(250, friend.points);
        Assert.Equal(200, friend.previousPoints);
    }
}
