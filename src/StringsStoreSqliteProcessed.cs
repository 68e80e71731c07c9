/*
 * Looks strings up in a stringsNew table and records every requested id there. An id with no row
 * is inserted with accessed set to 1 and the current scene name as context. An id with a row is
 * marked accessed with the current scene. An empty stored value returns the id. A SqliteException
 * falls back to the base lookup in the strings table.
 */
using System;
using UnityEngine;
using System.Data;

[Serializable()]
public class StringsStoreSqliteProcessed : StringsStoreSqlite {

    public StringsStoreSqliteProcessed( SettingsStore settingsStore ) : base( settingsStore ) {

    }

    public override string retrieve( string id ) { 
        string query;
        DataTable table;

        try {
            query = "SELECT value FROM stringsNew WHERE id='" + escapeSql( id ) + "'";
            table = connection.ExecuteQuery( query );

            if( table == null || table.Rows.Count == 0 ) {
                // markTrue after insert rewrites the same values, so the row ends with accessed 1
                // and the current scene either way.
                insert( id );
                markTrue( id );

                return id;
            }

            markTrue( id );

            if( !string.IsNullOrEmpty( ( string ) table.Rows[ 0 ][ table.Columns[ 0 ] ] ) ) {
                return ( string ) table.Rows[ 0 ][ table.Columns[ 0 ] ];
            }

            return id;
        } catch( SqliteException e ) {
            Debug.LogError( e );
        }

        return base.retrieve( id );
    }

    void insert( string id ) {
        string query = "INSERT INTO stringsNew( id, accessed, context ) VALUES( '" + escapeSql( id ) + "', 1, '" + escapeSql( Application.loadedLevelName ) + "' )";

        connection.ExecuteQuery( query );
    }

    /// <summary>
    /// Takes object so escapeSql can apply ToString.
    /// </summary>
    void markTrue( object id ) {
        string query = "UPDATE stringsNew SET accessed = 1, context = '" + escapeSql( Application.loadedLevelName ) + "' WHERE id = '" + escapeSql( id ) + "';";
        connection.ExecuteQuery( query );
    }
}
