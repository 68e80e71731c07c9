/*
 * Serves localized strings from a per-language SQLite file and refreshes that file from a remote
 * download at most once per update period. Construction first resets the bundled language files
 * when the stored version differs, then picks the language and opens its database, and only then
 * checks whether a download is due. Each download callback unregisters all three listeners before
 * acting. A good download is written to a temp file and integrity-checked. The live file is then
 * replaced while the connection is closed, and reopened afterwards. The last download time is kept
 * in the settings store under a key per language.
 */
using System;

using UnityEngine;
using System.Data;
using System.IO;

using Boo.Lang.Runtime;
[Serializable()]
public class StringsStoreSqlite : StringsStore
{

    protected SqliteDatabase connection;

    /// <summary>
    /// 60 * 60 * 24 = 86400 seconds, so a language is refetched at most about once a day.
    /// </summary>
    [NonSerialized]
    static public readonly int languageDbUpdatePeriod = 60 * 60 * 24;

    SettingsStore settingsStore;

    string currentLanguage;

    Downloader downloader;

    /// <summary>
    /// The order matters: initialise sets currentLanguage, which both the download key and the
    /// download file names depend on.
    /// </summary>
    public StringsStoreSqlite( SettingsStore settingsStore ) : base() {
        currentLanguage = string.Empty;

        this.settingsStore = settingsStore;

        initialise();

        downloadLanguageIfDue();
    }

    /// <summary>
    /// Doubling single quotes keeps a value inside its quoted SQL literal, e.g. it's becomes it''s;
    /// null yields null, which concatenates as an empty string.
    /// </summary>
    protected static string escapeSql( object value ) {
        if( value == null ) {
            return null;
        }

        return value.ToString().Replace( "'", "''" );
    }

    /// <summary>
    /// When no row is found or the query throws, the id itself is returned, so a missing
    /// translation shows its key.
    /// </summary>
    public override string retrieve( string id ) {
        string query;
        DataTable table;

        try {
            query = "SELECT value FROM strings WHERE id='" + escapeSql( id ) + "'";
            table = connection.ExecuteQuery( query );

            if( table == null || table.Rows.Count == 0 ) {
                return id;
            }

            return ( string ) table.Rows[ 0 ][ table.Columns[ 0 ] ];
        } catch( SqliteException e ) {
            Debug.LogError( e );
            GAManager.logError(e.ToString());
        }

        return id;
    }

    public virtual void downloadLanguageIfDue() {
        // The key is per language, e.g. languageDownloaded plus en.
        uint lastDownload = (uint)settingsStore.retrieve( "languageDownloaded" + currentLanguage );

        uint now = timestamp.now();

        // Example: with lastDownload 1000, a download starts only once now exceeds 87400.
        if( now > ( lastDownload + StringsStoreSqlite.languageDbUpdatePeriod ) ) {
            // The last download time is handed to the downloader, whose outcome arrives through
            // the complete, notChanged or failed callbacks.
            System.DateTime dt = timestamp.unixTimeStampToDateTime(lastDownload);

            downloader = new Downloader();

            downloader.complete.add( finishDownload );
            downloader.notChanged.add( downloadNotChanged );
            downloader.failed.add( downloadFailed );

            downloader.download( "http://downloads.example/db/game/v2.0/languages/" + currentLanguage + ".db", STCommon.connectionString + "temp." + "strings.db", dt, true );
        }
    }

    void removeDownloadListeners() {
        downloader.complete.remove( finishDownload );
        downloader.notChanged.remove( downloadNotChanged );
        downloader.failed.remove( downloadFailed );
    }

    void finishDownload( byte[] bytes ) {
        removeDownloadListeners();
        // combination of backuped "db" with loaded values resulted in corrupted database
        // so load them as "temp_" database and if "temp" is Schema Ok then overwrite "db"
        string tempConnectionString = STCommon.connectionString + "temp." + "strings.db";
        // A temp file that fails the check is deleted and no timestamp is stored, so the next due
        // check tries again.
        if(!STUtils.IsDatabaseIntegrityOk(tempConnectionString))
        {
            try { System.IO.File.Delete(tempConnectionString); }
            catch (Exception ex){ Debug.Log(ex);  }
        }
        else
        {
            // if temp database is OK then overwrite database in use
            string finalDbPath = STCommon.connectionString + currentLanguage + ".db";
            // The open connection is closed before File.Copy overwrites the file it is using.
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
            try
            {
                File.Copy(tempConnectionString,finalDbPath,true);
                File.Delete(tempConnectionString);
            }
            catch( Exception ex ) { Debug.Log( ex ); GAManager.logError(ex.ToString()); }
            
            // The database is reopened even if the copy or delete threw, on whatever file is at
            // finalDbPath.
            init();
            // Stores the time 60 seconds earlier than now.
            settingsStore.store( "languageDownloaded" + currentLanguage, timestamp.forDate( DateTime.UtcNow ) - 60.0 );
            Debug.Log( "SS: dinishdownload" );
        }
    }

    void downloadNotChanged() {
        removeDownloadListeners();
        // An unchanged remote file also restarts the update period.
        settingsStore.store( "languageDownloaded" + currentLanguage, timestamp.forDate( DateTime.UtcNow ) - 60.0 );
    }

    /// <summary>
    /// No timestamp is stored, so a failed download is retried on the next call.
    /// </summary>
    void downloadFailed() {
        removeDownloadListeners();
    }

    void init() {
        string path = STCommon.connectionString + currentLanguage + ".db";

        connection = new SqliteDatabase();
        connection.Open( path );
    }

    public virtual void initialise() {
        updateVersionDbs();

        currentLanguage = getLanguage();

        init();
    }

    /// <summary>
    /// Each listed language file is deleted and copied again, and the version is stored afterwards
    /// so the reset runs once per version.
    /// </summary>
    public virtual void updateVersionDbs() {
        if(settingsStore.retrieveString("langDbsVersion") != "2.0.1")
        {
            string dbPath = null;

            for( int i = 0; i < AppConfig.availableLanguages.length; i++ ) {
                dbPath = AppConfig.availableLanguages[i] + ".db";
                File.Delete( STCommon.connectionString + dbPath );
                DBScript.DBCopy( dbPath );
            }

            // store the new version string
            settingsStore.storeString( "langDbsVersion", "2.0.1");
        }
    }

    /// <summary>
    /// Only reopens the database for a changed language; it does not start a download.
    /// </summary>
    public virtual void checkLanguage() {
        if( currentLanguage != getLanguage() ) {
            initialise();
        }
    }

    string getLanguage() {
        return ( string ) AppConfig.availableLanguages[ App.Instance().appLanguageIndex ];
    }

    public virtual string getDeviceLanguage() {
        return currentLanguage;
    }

    /// <summary>
    /// Safe to call twice, since connection is nulled after closing.
    /// </summary>
    public virtual void dispose() {
        if( connection != null ) {
            connection.Close();
            connection = null;
        }
    }
}
