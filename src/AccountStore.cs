/*
 * Keeps the local player's account, one avatar per gender, earned trophies and followed players in
 * a SQLite file named account.db, and mirrors the player row in the in-memory playerAccount. The
 * constructor first creates or upgrades the schema in init and then loads the player and the
 * avatar for the player's gender through updateDefaults, and the public accessors below assume
 * that this has run. Each query builds a fresh SQLStatement on the shared connection property,
 * which opens the database when no open connection is cached. Update methods write the database
 * first and then copy the same value onto playerAccount so the two stay in step. Token, wild card
 * and drink counts are written to a separate purchase store instead of this database.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class AccountStore {
	
	/// <summary>
	/// Schema for the player table. playerId is the primary key and holds the encrypted id, so
	/// REPLACE INTO in savePlayerInDb overwrites a row with the same encrypted id and adds a new
	/// row for any other id. The sync flags default to 0, so an INSERT that leaves them out reads
	/// them back as false.
	/// </summary>
	[System.NonSerialized]
	public static string createScriptPlayerAccount="CREATE TABLE IF NOT EXISTS player ( "
	+"displayName TEXT, "
	+"firstName TEXT,"
	+"lastName TEXT, "
	+"playerId TEXT PRIMARY KEY, "
	+"trophy TEXT, "
	+"playerGender TEXT, "
	+"isAnonymous BOOLEAN, "
	+"isGarteNoAccount BOOLEAN DEFAULT 0, "
	+"syncRequired BOOLEAN DEFAULT 0,"
	+"switchTourSyncRequired BOOLEAN DEFAULT 0,"
	+"displayNameSyncRequired BOOLEAN DEFAULT 0,"
	+"onlineProfile TEXT, "
	+"coach TEXT DEFAULT Standard "
	+")";
	/// <summary>
	/// Schema for the avatar table. sex is the primary key, so the INSERT OR REPLACE in
	/// saveAvatarInDb keeps at most one male and one female row. That is what lets
	/// switchAvatar(bool) bring back the last saved look for each gender.
	/// </summary>
	[System.NonSerialized]
	public static string createScriptAvatar="CREATE TABLE IF NOT EXISTS avatar ( "
	+"sex TEXT PRIMARY KEY, "
	+"handed TEXT, "
	+"backhandHands INTEGER , "
	+"hairStyle TEXT, "
	+"headGear TEXT, "
	+"skinColour TEXT, "
	+"hairColour TEXT, "
	+"hatColour TEXT, "
	+"clothes TEXT, "
	+"racquet TEXT, "
	+"shoes TEXT, "
	+"syncRequired BOOLEAN DEFAULT 0"
	+")";
	
	/// <summary>
	/// Schema for the friends table. The composite key (type, playerId) makes insertFollowedPlayer
	/// replace an existing entry for the same followed player instead of duplicating it. The avatar
	/// columns are copied flat into each row, so a friend's look is read without another table.
	/// </summary>
	[System.NonSerialized]
	public static string createScriptFriends="CREATE TABLE IF NOT EXISTS friends ( "
	+"type TEXT , "
	+"following BOOLEAN DEFAULT 0, "
	+"displayName TEXT, "
	+"playerId TEXT , "
	+"trophy TEXT, "
	+"onlineProfile TEXT, "
	+"sex TEXT, "
	+"handed TEXT, "
	+"backhandHands INTEGER , "
	+"hairStyle TEXT, "
	+"headGear TEXT, "
	+"skinColour TEXT, "
	+"hairColour TEXT, "
	+"hatColour TEXT, "
	+"clothes TEXT, "
	+"racquet TEXT, "
	+"shoes TEXT ,"
	+"points INTEGER DEFAULT 0,"
	+"previousPoints INTEGER DEFAULT 0,"
	+"PRIMARY KEY ( type, playerId ) "
	+")";
	
	/// <summary>
	/// Schema for the trophies table. It has no primary key, so storeTrophies appends a row on
	/// every call, duplicates included. The sex column is what retrieveTrophies and
	/// updateAllTrophiesCount filter on, which keeps each gender's trophies apart.
	/// </summary>
	[System.NonSerialized]
	public static string createScriptTrophies="CREATE TABLE IF NOT EXISTS trophies ( "
	+"sex TEXT, "
	+"title TEXT, "
	+"description TEXT, "
	+"time INTEGER, "
	+"gameMode TEXT, "
	+"image TEXT "
	+")";
	
	[System.NonSerialized]
	public static string updatePlayerDBScript="ALTER TABLE ";
	/// <summary>
	/// In-memory copy of the player row, replaced by updateDefaults. Most public methods
	/// dereference it without a null check, so they need the constructor's load to have produced a
	/// player.
	/// </summary>
	public PlayerAccount playerAccount;
	/// <summary>
	/// Set in init; the connection getter opens this path.
	/// </summary>
	public string databasePath;
	/// <summary>
	/// Cached connection, created lazily by the connection property and released by dispose.
	/// </summary>
	public SQLConnection _connection;
	/// <summary>
	/// Used only by the userConfig getter to have the training service build the config.
	/// </summary>
	StoreManager storeManager;	
	/// <summary>
	/// init must create or migrate the tables before updateDefaults runs its SELECTs; reversing the
	/// two calls would query tables or columns that may not exist yet.
	/// </summary>
	public AccountStore(StoreManager storeManager) {
		this.storeManager=storeManager;
		init();
		updateDefaults();
			
	}
	/// <summary>
	/// A missing file gets all four tables from the create scripts. An existing file only gets the
	/// first/last name check. Both paths then run the coach and friends points probes; on a fresh
	/// file those SELECTs succeed, because the create scripts already contain the columns, so
	/// nothing is altered. A SqliteException is logged and construction continues.
	/// </summary>
	private void init() {
		try {
			databasePath=STCommon.connectionString+"account.db";
			if(File.Exists(databasePath)==false) {
				// This uses its own connection rather than the connection property and closes it
				// at the end, so the probes that follow open the shared connection afresh.
				SQLConnection db=new SQLConnection ();
				db.open(databasePath);
				SQLStatement sql=new SQLStatement();
				sql.sqlConnection=db;
				sql.text=createScriptPlayerAccount;
				sql.execute();
				sql.text=createScriptAvatar;
				sql.execute();
				sql.text=createScriptTrophies;
				sql.execute();
				sql.text=createScriptFriends;
				sql.execute();
				db.close();
				db=null;
				
			}
			else{
				// Only existing files can lack these columns; createScriptPlayerAccount already
				// includes firstName and lastName.
				addIfFirstNameAndLastNameColumnNotExists();
			}
			addIfPlayerCoachColumnNotExists();
			addIfFriendPreviousPointsColumnNotExists();
			addIfFriendPointsColumnNotExists();
		}
		catch(SqliteException err) {
			Debug.LogError(err);
		}
	}
	/// <summary>
	/// Runs the drop statement and then createScriptTrophies on the shared connection. Any
	/// SqliteException is caught without logging, so a failure here leaves no trace.
	/// </summary>
	void dropAndReCreateTrophies(){
		try {
			SQLStatement sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="drop trophies;";
			sql.execute();
			sql.text=createScriptTrophies;
			sql.execute();
		
		} catch (SqliteException ex) {
		
		}
	}
	
	/// <summary>
	/// A probe: selecting the column throws SqliteException when the column is missing, and that
	/// exception is the signal to add the column and then rebuild trophies. The other addIf methods
	/// follow the same probe-then-ALTER pattern.
	/// </summary>
	void addIfDisplayNameSyncingColumnNotExists(){
		try {
			SQLStatement sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select displayNameSyncRequired from player;";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
			addPlayerDisplayNameSyncingColumn();
			dropAndReCreateTrophies();	
		}
	}
	/// <summary>
	/// With DEFAULT 0, rows that already exist read the new flag as false.
	/// </summary>
	void addPlayerDisplayNameSyncingColumn(){
		try {
			SQLStatement sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="ALTER TABLE player ADD COLUMN displayNameSyncRequired BOOLEAN DEFAULT 0";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
		}
	}
	/// <summary>
	/// Example: a file created before points existed makes the SELECT fail with a missing column.
	/// The ALTER then adds points with default 0, so every stored friend starts at 0 points.
	/// </summary>
	void addIfFriendPointsColumnNotExists(){
		try {
			var sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select points from friends;";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
			addFriendPointsColumn();
		}
	}
	
	void addFriendPointsColumn(){
		executeQuery("ALTER TABLE friends ADD COLUMN points INTEGER DEFAULT 0");
	}
	/// <summary>
	/// Same probe as for points, applied to previousPoints.
	/// </summary>
	void addIfFriendPreviousPointsColumnNotExists(){
		try {
			var sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select previousPoints from friends;";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
			addFriendPreviousPointsColumn();
		}
	}
	void addFriendPreviousPointsColumn(){
		executeQuery("ALTER TABLE friends ADD COLUMN previousPoints INTEGER DEFAULT 0");
	}
	/// <summary>
	/// Probes the player table for coach and adds the column when the SELECT fails.
	/// </summary>
	void addIfPlayerCoachColumnNotExists(){
		try {
			var sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select coach from player;";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
			addPlayerCoachColumn();
		}
	}
	
	void addPlayerCoachColumn(){
		executeQuery("ALTER TABLE player ADD COLUMN coach TEXT DEFAULT Standard");
	}
	/// <summary>
	/// Only lastName is probed, and both names are then added together. If firstName already
	/// existed alone, its ALTER fails and is logged inside executeQuery, while lastName is still
	/// added, because each call catches its own error.
	/// </summary>
	void addIfFirstNameAndLastNameColumnNotExists(){
		try {
			var sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select lastName from player;";
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
			addFirstNameAndLastNameColumn();
		}
	}
	void addFirstNameAndLastNameColumn(){
		executeQuery("ALTER TABLE player ADD COLUMN firstName TEXT");
		executeQuery("ALTER TABLE player ADD COLUMN lastName TEXT");
	}
	/// <summary>
	/// Runs one statement and logs a SqliteException instead of rethrowing it. This lets
	/// back-to-back ALTERs carry on after one of them fails.
	/// </summary>
	void executeQuery(string query){
		try {
			var sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text=query;
			sql.execute();
		} catch (SqliteException ex) {
			Debug.LogError(ex);
		}
	}
	/// <summary>
	/// Built lazily. When the account has no config, the getter asks the training service to
	/// enhance player attributes, then returns playerAccount.userConfig as it stands after that
	/// call, which is null if the call did not set it.
	/// </summary>
	public virtual PlayerConfig userConfig{
		get{
			if(playerAccount.userConfig==null){
				storeManager.trainingService.enhancePlayerAttributes();
			}
			return playerAccount.userConfig;
		}
		set{
			playerAccount.userConfig=value;
		}
		
	}
	/// <summary>
	/// Reading userConfig goes through the getter, so a config may be built only to be disposed.
	/// Setting it to null makes the next read rebuild it for the current avatar; both avatar
	/// switches call this after changing gender or look.
	/// </summary>
	private void resetUserConfig(){
		if(userConfig!=null){
			userConfig.dispose();
		}
		this.userConfig=null;
	}
	private void updateDefaults(){
		updateDefaults(false);
	}
	/// <summary>
	/// Loads the player row, or creates the default one, and then loads the avatar matching the
	/// player's female flag. The avatar is null when no row exists for that gender. syncRequired
	/// only takes effect when the table is empty, where it becomes the new default player's flag.
	/// </summary>
	private void updateDefaults(bool syncRequired){
		try {
			playerAccount=loadPlayerFromDb(syncRequired);
			var gender="male";
			if(playerAccount.female){
				gender="female";
			}
			playerAccount.avatar=loadAvatarFromDb(gender);
		}
		catch(SqliteException err) {
			Debug.LogError(err);
		}	
	}
	/// <summary>
	/// Returns true only when all three hold: the player is anonymous, has an empty playerId and
	/// has a pending sync. Any other combination returns false.
	/// </summary>
	public virtual bool isAnonymousOfflineLogin(){
		bool retVal =false;
		var player = retrievePlayer();
		if(player.isAnonymous==true && string.IsNullOrEmpty(player.playerId) && player.syncRequired==true){
			retVal = true;
	   }

		return retVal;
	}
	/// <summary>
	/// With the network unavailable, an anonymous player counts as logged in even without an id. In
	/// every other case a non-empty playerId is required, and null is returned when it is missing.
	/// </summary>
	public virtual PlayerAccount isLoggedIn(){
		var player=retrievePlayer();
		if(NetAvailabiltyService.isAvailable==false && player!=null && player.isAnonymous){
			return player;
		}
		if(player==null || string.IsNullOrEmpty(player.playerId)){
			return null;
		}			
		return player;
	}
	/// <summary>
	/// Reads only the first row of player. An empty result makes defaultPlayer insert a placeholder
	/// row and return its in-memory copy.
	/// </summary>
	private PlayerAccount loadPlayerFromDb(bool syncRequired){
		PlayerAccount player=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM player";		
		sql.itemClass=typeof(PlayerAccount);		
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {	
			
			player=defaultPlayer(syncRequired);
		}
		else{
			player= new PlayerAccount(dataBound.Rows[0]);
		}
		// The id is stored encrypted. Whichever branch produced the player, it is decrypted here
		// and registered with EncryptionHelper before being returned.
		player.playerId=EncryptionHelper.DecryptPlayerId(player.playerId);
		EncryptionHelper.SetPlayerId(player.playerId);
		
		sql=null;
		return player;	
	}
	/// <summary>
	/// Returns the avatar stored for the given sex, or null when no row exists for it.
	/// </summary>
	private STAvatar loadAvatarFromDb(string gender){
		STAvatar avatar=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM avatar WHERE sex=:sex";
		sql.parameters[":sex"]=gender;
		sql.itemClass=typeof(STAvatar);		
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			avatar=null;
		}		
		else{
			avatar=new STAvatar(dataBound.Rows[0]);
		}
		return avatar;		 
	}
	/// <summary>
	/// Booleans are stored as text: female becomes "female" or "male", leftHanded becomes "left" or
	/// "right", and twoHandedBackhand becomes "2" or "1". Colours are stored as hex strings from
	/// STCommon.RGBToHex. Kit and highlight colours are not part of this statement. The write
	/// replaces any avatar already stored for the same sex.
	/// </summary>
	private void saveAvatarInDb(STAvatar avatar){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="INSERT OR REPLACE INTO avatar "
			+"(sex,handed,backhandHands,hairStyle,headGear,skinColour,hairColour,hatColour,clothes,racquet,shoes,syncRequired) "
				+"VALUES "+"(:sex,:handed,:backhandHands,:hairStyle,:headGear,:skinColour,:hairColour,:hatColour,:clothes,:racquet,:shoes,:syncRequired)";
		sql.parameters[":sex"]=(avatar.female==false)?"male":"female";
		sql.parameters[":handed"]=(avatar.leftHanded==false)?"right":"left";
		sql.parameters[":backhandHands"]=(avatar.twoHandedBackhand==false)?"1":"2";
		sql.parameters[":hairStyle"]=avatar.hairStyle;
		sql.parameters[":headGear"]=avatar.headGear;
		sql.parameters[":skinColour"]=STCommon.RGBToHex(avatar.skinColour).ToString();
		sql.parameters[":hairColour"]=STCommon.RGBToHex(avatar.hairColour).ToString();
		sql.parameters[":hatColour"]=STCommon.RGBToHex(avatar.hatColour).ToString();
		sql.parameters[":clothes"]=avatar.clothes;
		sql.parameters[":racquet"]=avatar.racquet;
		sql.parameters[":shoes"]=avatar.shoes;
		sql.parameters[":syncRequired"]=avatar.syncRequired;
		sql.execute();
	}
	
	/// <summary>
	/// Removes the placeholder row whose id comes from Defaults.accountSettings, so a real account
	/// saved next does not sit beside it.
	/// </summary>
	private void deleteDefaultPlayer(){
		deletePlayerWithPlayerId(Convert.ToString((Defaults.accountSettings)["playerId"]));
	}
	public virtual void deletePlayerWithPlayerId(string playerId){
		try{			
			SQLStatement sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="DELETE FROM player where playerId = :playerId";
			// The id is encrypted the same way savePlayerInDb stores it, so the WHERE clause
			// matches the stored value.
			sql.parameters[":playerId"]=EncryptionHelper.EncryptPlayerId(playerId); 
			sql.execute();
		}
		catch(SqliteException err) {
			Debug.LogError(err);
		}
	}
	/// <summary>
	/// Writes the player's fields keyed on the encrypted playerId. onlineProfile and avatar are not
	/// in the column list, so this call never persists them.
	/// </summary>
	private void savePlayerInDb(PlayerAccount player){
		SQLStatement sql=new SQLStatement();
		EncryptionHelper.CheckAndSetPlayerId(player.playerId);
		sql.sqlConnection=connection;
		sql.text="REPLACE INTO player "
			+"(displayName,firstName,lastName,playerId,trophy,playerGender,isAnonymous, syncRequired, isGarteNoAccount, switchTourSyncRequired, displayNameSyncRequired, coach) "
				+"VALUES "+"(:displayName,:firstName,:lastName,:playerId,:trophy,:playerGender,:isAnonymous, :syncRequired, :isGarteNoAccount, :switchTourSyncRequired, :displayNameSyncRequired, :coach)";
		sql.parameters[":firstName"]=player.firstName;
		sql.parameters[":lastName"]=player.lastName;
		sql.parameters[":displayName"]=player.displayName;
		sql.parameters[":playerId"]=EncryptionHelper.EncryptPlayerId(player.playerId);
		sql.parameters[":trophy"]=player.trophy;
		sql.parameters[":playerGender"]=(player.female==false)?"male":"female";
		sql.parameters[":isAnonymous"]=player.isAnonymous;
		sql.parameters[":syncRequired"]=player.syncRequired;
		sql.parameters[":isGarteNoAccount"]=player.isGarteNoAccount;
		sql.parameters[":switchTourSyncRequired"]=player.switchTourSyncRequired;
		sql.parameters[":displayNameSyncRequired"]=player.displayNameSyncRequired;
		sql.parameters[":coach"]=player.coach;
		sql.execute();
	}
	/// <summary>
	/// Has no WHERE clause, so every player row gets the flag; the in-memory copy is updated only
	/// when a player is loaded.
	/// </summary>
	public virtual void updatePlayerGarteNoStatus(bool isGarteNoAccount) {
		var sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET isGarteNoAccount = :isGarteNoAccount";
		sql.parameters[":isGarteNoAccount"]=isGarteNoAccount;
		sql.execute();
		if(playerAccount!=null){
			playerAccount.isGarteNoAccount=isGarteNoAccount;
		}
	}
	public virtual PlayerAccount retrievePlayer(){		
		return playerAccount;
	}
	
	/// <summary>
	/// Dereferences playerAccount, and may return null when no avatar is stored for the player's
	/// gender.
	/// </summary>
	public virtual STAvatar retrievePlayerAvatar(){		
		return playerAccount.avatar;
	}
	
	/// <summary>
	/// Copies server-side player data onto the in-memory account and then persists it.
	/// </summary>
	public virtual void savePlayer(STPlayer stPlayer){
		playerAccount.playerId=stPlayer.playerId;
		playerAccount.displayName=stPlayer.displayName;
		playerAccount.coach=stPlayer.coach;
		// A blank incoming name does not erase one already stored locally. Example: local "Ann"
		// with incoming "" keeps "Ann"; local "" with incoming "" stays "".
		if(!String.IsNullOrEmpty(stPlayer.firstName) || String.IsNullOrEmpty(playerAccount.firstName) ){
			playerAccount.firstName=stPlayer.firstName;
		}
		if(!String.IsNullOrEmpty(stPlayer.lastName) || String.IsNullOrEmpty(playerAccount.lastName) ){
			playerAccount.lastName=stPlayer.lastName;
		}
		playerAccount.trophy=stPlayer.trophy;
		playerAccount.avatar=stPlayer.avatar;
		playerAccount.isAnonymous=stPlayer.isAnonymous;
		playerAccount.syncRequired=stPlayer.syncRequired;
		playerAccount.onlineProfile=stPlayer.onlineProfile;
		playerAccount.isGarteNoAccount=stPlayer.isGarteNoAccount;
		// Must run before savePlayerInDb. REPLACE keys on playerId, so without this the
		// placeholder row would remain next to the real one.
		deleteDefaultPlayer();
		
		// With an avatar, gender comes from it, the pending tour-switch sync is cleared and the
		// avatar is saved. Without one, gender falls back to male and switchTourSyncRequired is
		// set, so getPlayerIfTourSyncingRequired returns this player later.
		if(stPlayer.avatar!=null){			
			playerAccount.switchTourSyncRequired=false;
			playerAccount.female=stPlayer.avatar.female;			
			playerAccount.playerGender=(stPlayer.avatar.female==false)?"male":"female";		
			saveAvatarInDb(playerAccount.avatar);
			
		}
		else{
			playerAccount.playerGender="male";
			playerAccount.switchTourSyncRequired=true;
			
			
		}
		savePlayerInDb(playerAccount);
		
	}
	
	/// <summary>
	/// Unlike savePlayer, this overwrites first and last name even when the incoming value is
	/// blank. It leaves avatar, gender, coach and isGarteNoAccount as they were.
	/// </summary>
	public virtual void savePlayerWithoutAvatar(STPlayer stPlayer){
		playerAccount.playerId=stPlayer.playerId;
		playerAccount.displayName=stPlayer.displayName;
		playerAccount.firstName=stPlayer.firstName;
		playerAccount.lastName=stPlayer.lastName;
		playerAccount.trophy=stPlayer.trophy;
		playerAccount.isAnonymous=stPlayer.isAnonymous;
		playerAccount.syncRequired=stPlayer.syncRequired;
		playerAccount.onlineProfile=stPlayer.onlineProfile;
		deleteDefaultPlayer();
		savePlayerInDb(playerAccount);
	}
	/// <summary>
	/// Replaces the in-memory avatar and the stored row for its sex.
	/// </summary>
	public virtual void savePlayerAvatar(STAvatar avatar){
		playerAccount.avatar=avatar;
		saveAvatarInDb(avatar);
	}
	
	/// <summary>
	/// Does nothing when the gender is unchanged and an avatar is loaded. Example: a male player
	/// switching to female with no stored female row gets one from defaultAvatar, which also saves
	/// it with syncRequired true. The player row is then saved with the new gender, and the config
	/// is reset.
	/// </summary>
	public virtual void switchAvatar(bool female){
		
		if(playerAccount.female!=female || (playerAccount.avatar==null)){
			var gender="female";
			if(female==false){
				gender="male";
			}
			playerAccount.avatar=loadAvatarFromDb(gender);
			if(playerAccount.avatar==null){
				playerAccount.avatar=defaultAvatar(gender);						
			}
			playerAccount.female=female;
			playerAccount.playerGender=(playerAccount.female==false)?"male":"female";
			savePlayerInDb(playerAccount);
			resetUserConfig();
		}
		
	}		
	/// <summary>
	/// Always saves both the avatar and the player, replacing whatever avatar was stored for that
	/// sex, then resets the config.
	/// </summary>
	public virtual void switchAvatar(STAvatar stAvatar){		
		var gender="female";
		if(stAvatar.female==false){
			gender="male";
		}
		playerAccount.avatar=stAvatar;
		playerAccount.female=stAvatar.female;
		playerAccount.playerGender=gender;
		saveAvatarInDb(stAvatar);
		savePlayerInDb(playerAccount);
		resetUserConfig();				
}		
	/// <summary>
	/// The cast throws InvalidCastException if the purchase store is of another type. These keys
	/// are shared with updateTokens and updateWildCards.
	/// </summary>
	public virtual void updateTokensAndWildCards(STPlayer player){
		PurchaseStoreEncryptedDb store=null;
		store=(PurchaseStoreEncryptedDb)(App.Instance().storeManager.purchaseStore.getPurchaseStore());
		store.storeSetting("TokensForTournament",player.tokens);
		store.storeSetting("WildCardsForTournament",player.wildCards);
	}
	public virtual void updateTokens(STPlayer player){
		PurchaseStoreEncryptedDb store=null;
		store=(PurchaseStoreEncryptedDb)(App.Instance().storeManager.purchaseStore.getPurchaseStore());
		store.storeSetting("TokensForTournament",player.tokens);
	}
	public virtual void updateWildCards(STPlayer player){
		PurchaseStoreEncryptedDb store=null;
		store=(PurchaseStoreEncryptedDb)(App.Instance().storeManager.purchaseStore.getPurchaseStore());
		store.storeSetting("WildCardsForTournament",player.wildCards);
	}
	public virtual void updateEnergyDrinkCount(STPlayer player){
		PurchaseStoreEncryptedDb store=null;
		store=(PurchaseStoreEncryptedDb)(App.Instance().storeManager.purchaseStore.getPurchaseStore());
		store.storeSetting("energyDrinkKey",player.drinks);
	}
	/// <summary>
	/// Builds an avatar from Defaults.avatarSettings using the same encodings saveAvatarInDb
	/// writes: "left" means left-handed and "2" means a two-handed backhand. It is saved with
	/// syncRequired true before the shoe and racquet colours are looked up, so those colours are
	/// held in memory only. Only SqliteException is caught, and then null is returned; other
	/// exceptions propagate.
	/// </summary>
	private STAvatar defaultAvatar(string gender){
		STAvatar avatar=null;
		try{
			avatar= new STAvatar();			
			avatar.female=(gender=="female");
			avatar.leftHanded=Defaults.avatarSettings["handed"].ToString()=="left";
			avatar.twoHandedBackhand=Defaults.avatarSettings["backhandHands"].ToString()=="2";
			avatar.hairStyle=Defaults.avatarSettings["hairStyle"].ToString();
			avatar.headGear=Defaults.avatarSettings["headGear"].ToString();
			avatar.skinColour=STCommon.HexToRGB(Defaults.avatarSettings["skinColour"].ToString());
			avatar.hairColour=STCommon.HexToRGB(Defaults.avatarSettings["hairColour"].ToString());
			avatar.hatColour=STCommon.HexToRGB(Defaults.avatarSettings["hatColour"].ToString());
			avatar.kitColour=STCommon.HexToRGB(Defaults.avatarSettings["kitColour"].ToString());
			avatar.kitSecondaryColour=STCommon.HexToRGB(Defaults.avatarSettings["kitSecondaryColour"].ToString());
			avatar.shoes=Defaults.avatarSettings["shoes"].ToString();			
			avatar.racquet=Defaults.avatarSettings["racquet"].ToString();	
			avatar.clothes=Defaults.avatarSettings["clothes"].ToString();
			avatar.syncRequired=true;
			saveAvatarInDb(avatar);
			var shoe=App.Instance().storeManager.configStore.retrieveShoe(avatar.shoes);
			avatar.shoeLowColour=shoe.color2;
			avatar.shoeHighColour=shoe.color1;
			var racquet=App.Instance().storeManager.configStore.retrieveRacquet(avatar.racquet);
			avatar.racquetLowColour=racquet.lowlightColour;
			avatar.racquetHighColour=racquet.highlightColour;
		}catch(SqliteException err) {			
			avatar=null;			
			Debug.LogError(err);
		}
		return avatar;
	}
	/// <summary>
	/// Inserts an anonymous placeholder row with coach "Standard" and its sync flags as given. If
	/// the insert fails, the returned PlayerAccount carries only its constructor defaults.
	/// </summary>
	private  PlayerAccount defaultPlayer(bool syncRequired){
		PlayerAccount player= new PlayerAccount();
		try {
			SQLStatement sql=new SQLStatement();
			
			sql.sqlConnection=connection;
			sql.text="INSERT INTO player "
				+"(displayName,playerId,trophy,playerGender,syncRequired,displayNameSyncRequired,isAnonymous, switchTourSyncRequired, isGarteNoAccount, coach ) "
					+"VALUES "+"(:displayName,:playerId,:trophy,:playerGender,:syncRequired,:displayNameSyncRequired,:isAnonymous, :switchTourSyncRequired, :isGarteNoAccount, :coach )";
			sql.parameters[":displayName"]=Defaults.accountSettings["displayName"];
			sql.parameters[":playerId"]=EncryptionHelper.EncryptPlayerId(Convert.ToString((Defaults.accountSettings)["playerId"]));
			sql.parameters[":trophy"]=Defaults.accountSettings["trophy"];
			sql.parameters[":playerGender"]=Defaults.accountSettings["playerGender"];			
			sql.parameters[":syncRequired"]=syncRequired;
			sql.parameters[":displayNameSyncRequired"]=false;			
			sql.parameters[":isAnonymous"]=true;
			sql.parameters[":switchTourSyncRequired"]=false;
			sql.parameters[":isGarteNoAccount"]=false;
			sql.parameters[":coach"]="Standard";
			sql.execute();
			// The row stores the encrypted default id, while the in-memory copy gets the plain
			// one.
			player.playerId=Convert.ToString (Defaults.accountSettings["playerId"]);
			player.displayName=Convert.ToString (Defaults.accountSettings["displayName"]);
			player.trophy=Convert.ToString (Defaults.accountSettings["trophy"]);
			// True only when the setting equals the string "female"; any other value or a missing
			// value gives false.
			player.female=object.Equals(Defaults.accountSettings["playerGender"],"female");			
			player.isAnonymous=true;
			player.syncRequired=syncRequired;
			player.switchTourSyncRequired=false;
		}		
		catch(SqliteException err) {			
			Debug.LogError(err);
		}		
		return player;
	}
	/// <summary>
	/// Empties all four tables and reloads. The empty player table makes updateDefaults insert a
	/// fresh default player, and the empty avatar table leaves playerAccount.avatar null
	/// afterwards.
	/// </summary>
	public virtual void flush(){
		playerAccount=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="DELETE FROM player";
		sql.execute();
		sql.text="DELETE FROM avatar";
		sql.execute();
		sql.text="DELETE FROM friends";
		sql.execute();
		sql.text="DELETE FROM trophies";
		sql.execute();
		playerAccount=null;
		updateDefaults();
	}
	
	/// <summary>
	/// Clears avatars and trophies but keeps the player and friends. The null avatar makes the next
	/// switchAvatar(bool) load or build one even when the gender is unchanged.
	/// </summary>
	public virtual void reset(){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="DELETE FROM avatar";
		sql.execute();
		sql.text="DELETE FROM trophies";
		sql.execute();
		playerAccount.avatar=null;
	}
	
	/// <summary>
	/// An empty table gets a default row already flagged for sync. An existing row with no id that
	/// is not flagged gets flagged here.
	/// </summary>
	public virtual void insertDefaultPlayerIfEmpty(){
		updateDefaults(true);
		if(String.IsNullOrEmpty(playerAccount.playerId) && playerAccount.syncRequired==false){
			markPlayerSyncingRequired(true);
		}
	}
	/// <summary>
	/// Each trophy has its own statement and try, so a failed insert is logged and the loop
	/// continues with the next one. Rows are tagged with the current player's gender.
	/// </summary>
	public virtual void storeTrophies(List<STTrophy> trophies){
		
		for(int i=0;i<trophies.Count;i++){
			try {
				var t=trophies[i];
				var sql=new SQLStatement();
				sql.sqlConnection=connection;
				sql.text="INSERT INTO trophies "+
					"(sex,title,description,time,gameMode,image) "+
						"VALUES "+"(:gender,:title,:description,:time,:gameMode,:image)";
				sql.parameters[":gender"]=playerAccount.playerGender;
				sql.parameters[":title"]=t.title;
				sql.parameters[":description"]=t.description;
				sql.parameters[":time"]=t.time;
				sql.parameters[":gameMode"]=t.gameMode;
				sql.parameters[":image"]=t.image.handURL;
				sql.execute();
				
			}
			catch(SqliteException er) {
				Debug.LogError(er);
			}
		}
		
	}
	
	/// <summary>
	/// Reads the counter from the settings store and writes back one more.
	/// </summary>
	public virtual void updateTrophyCount(){
		var count=App.Instance().storeManager.settingsStore.retrieve("tourTrophiesCount");
		App.Instance().storeManager.settingsStore.store("tourTrophiesCount",count+1);
	}
	
	/// <summary>
	/// Column 0 holds count(*) for each gameMode of the current gender. Example: 3 tour rows and 1
	/// live row give tourTrophiesCount 3 and livetrophiesCount 1. With no rows both are set to 0;
	/// when only one mode has rows, the other counter keeps its old value. The finally block closes
	/// the shared connection.
	/// </summary>
	public virtual void updateAllTrophiesCount(){
		SQLStatement sql=null;
		try {
			sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="SELECT count(*),gameMode FROM trophies WHERE sex = :gender group by gameMode";
			sql.parameters[":gender"]=playerAccount.playerGender;
			sql.execute();
			DataTable dataBound=sql.getResult();
			var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
			if(dataBound.Rows==null || returnedRecordCount==0) {
				App.Instance().storeManager.settingsStore.store("tourTrophiesCount",0);
				App.Instance().storeManager.settingsStore.store("livetrophiesCount",0);
			}
			for(int i=0;i<returnedRecordCount;i++){
				if(object.Equals(dataBound.Rows[i]["gameMode"],"tour"))
					App.Instance().storeManager.settingsStore.store("tourTrophiesCount",Convert.ToDouble(dataBound.Rows[i][dataBound.Columns[0]]));
				else if(object.Equals(dataBound.Rows[i]["gameMode"],"live"))
					App.Instance().storeManager.settingsStore.store("livetrophiesCount",Convert.ToDouble(dataBound.Rows[i][dataBound.Columns[0]]));
	        }
		} catch (Exception ex) {
			Debug.Log(ex);
		}
		finally{
			sql.sqlConnection.close();
		}
	}
	/// <summary>
	/// Returns trophies newest first. It returns null rather than an empty list when there are
	/// none, and also when any exception is logged. The finally block closes the shared connection.
	/// </summary>
	public virtual List<STTrophy> retrieveTrophies(){
		SQLStatement sql=null;
		try {
			sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="SELECT * FROM trophies WHERE sex = :gender ORDER BY time DESC";
			Debug.Log("retrieveTrophies:: 1: "+playerAccount.playerGender);
			sql.parameters[":gender"]=playerAccount.playerGender;
			sql.execute();
			DataTable dataBound=sql.getResult();
			if(dataBound.Rows==null || dataBound.Rows.Count==0){
				return null;
			}
			var returnedRecordCount=dataBound.Rows.Count;
			List<STTrophy> retVal= new List<STTrophy>(returnedRecordCount);
			for(int i=0;i<returnedRecordCount;i++){
				STTrophy trophy=new STTrophy(dataBound.Rows[i]);
				retVal.Add(trophy);
			}
			Debug.Log("retrieveTrophies:: 2: "+retVal.Count);
			return retVal; 
		} catch (Exception ex) {
			Debug.Log(ex);
		}
		finally{
			sql.sqlConnection.close();
		}
		return null;
	}
	
	/// <summary>
	/// No WHERE clause, so every player row gets the name; it is then mirrored onto playerAccount.
	/// </summary>
	public virtual void updatePlayerDisplayName(string displayName){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET displayName = :displayName";
		sql.parameters[":displayName"]=displayName;
		sql.execute();
		playerAccount.displayName=displayName;
	}
	public virtual void updatePlayerCoach(string coach){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET coach = :coach";
		sql.parameters[":coach"]=coach;
		sql.execute();
		playerAccount.coach=coach;
	}
	/// <summary>
	/// Also sets displayNameSyncRequired, so getPlayerIfNameSyncingRequired returns the player
	/// until markDisplayNameSyncingRequired(false) clears it.
	/// </summary>
	public virtual void updatePlayerFirstNameAndLastName(string firstName, string lastName){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET firstName = :firstName, lastName = :lastName, displayNameSyncRequired = :displayNameSyncRequired";
		sql.parameters[":firstName"]=firstName;
		sql.parameters[":lastName"]=lastName;		
		sql.parameters[":displayNameSyncRequired"]=true;		
		sql.execute();
		playerAccount.firstName=firstName;
		playerAccount.lastName=lastName;
	}
	public virtual void markPlayerSyncingRequired(bool syncRequired){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET syncRequired = :syncRequired";
		sql.parameters[":syncRequired"]=syncRequired;
		sql.execute();
		playerAccount.syncRequired=syncRequired;
	}
	public virtual void markDisplayNameSyncingRequired(bool syncRequired){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET displayNameSyncRequired = :displayNameSyncRequired";
		sql.parameters[":displayNameSyncRequired"]=syncRequired;
		sql.execute();
		playerAccount.displayNameSyncRequired=syncRequired;
	}
	/// <summary>
	/// Updates both gender rows, then dereferences playerAccount.avatar, which must be loaded.
	/// </summary>
	public virtual void markAvatarSyncingRequired(bool syncRequired){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE avatar SET syncRequired = :syncRequired";
		sql.parameters[":syncRequired"]=syncRequired;
		sql.execute();
		playerAccount.avatar.syncRequired=syncRequired;
	}
	
	/// <summary>
	/// This overload passes false, so calling it also clears isGarteNoAccount.
	/// </summary>
	public virtual void markPlayerOfflineAnonymous(bool isAnonymous, bool syncRequired){
		markPlayerOfflineAnonymous(isAnonymous, syncRequired, false);
	}	
	public virtual void markPlayerOfflineAnonymous(bool isAnonymous, bool syncRequired, bool isGarteNoAccount){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET isAnonymous = :isAnonymous, syncRequired = :syncRequired, isGarteNoAccount = :isGarteNoAccount";
		sql.parameters[":isAnonymous"]=isAnonymous;
		sql.parameters[":syncRequired"]=syncRequired;
		sql.parameters[":isGarteNoAccount"]=isGarteNoAccount;
		sql.execute();
		playerAccount.isAnonymous=isAnonymous;
		playerAccount.syncRequired=syncRequired;
		playerAccount.isGarteNoAccount=isGarteNoAccount;
	}
	public virtual void markPlayerTourSelection(bool switchTourSyncRequired){
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;
		sql.text="UPDATE player SET switchTourSyncRequired = :switchTourSyncRequired";
		sql.parameters[":switchTourSyncRequired"]=switchTourSyncRequired;
		sql.execute();
		playerAccount.switchTourSyncRequired=switchTourSyncRequired;
	}
	/// <summary>
	/// Returns the first avatar row flagged for sync, of either gender. The query has no ORDER BY,
	/// so which row comes first is left to SQLite.
	/// </summary>
	public virtual STAvatar getAvatarIfSyncingRequired(){
		STAvatar avatar=null;		
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM avatar WHERE syncRequired=1";
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			avatar=null;
		}		
		else{
			avatar= new STAvatar(dataBound.Rows[0]);
		}
		return avatar;
}
	
	/// <summary>
	/// Matches anonymous players with either sync flag set and returns the first match, or null.
	/// </summary>
	public virtual PlayerAccount getAnonymousPlayerIfSyncingRequired(){
		PlayerAccount player=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM player WHERE isAnonymous=1 and ( syncRequired=1 OR switchTourSyncRequired=1)";
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			player=null;
		}		
		else{
			player=new PlayerAccount(dataBound.Rows[0]);
		}
		return player;
	}
	
	/// <summary>
	/// Returns the first player awaiting a tour-switch sync, or null when none is flagged.
	/// </summary>
	public virtual PlayerAccount getPlayerIfTourSyncingRequired(){
		PlayerAccount player=null;		
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM player WHERE switchTourSyncRequired=1";
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			player=null;
		}		
		else{
			player=new PlayerAccount(dataBound.Rows[0]);
		}
		return player;
}		
	
	/// <summary>
	/// Returns the first player awaiting a display-name sync, or null when none is flagged.
	/// </summary>
	public virtual PlayerAccount getPlayerIfNameSyncingRequired(){
		PlayerAccount player=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM player WHERE displayNameSyncRequired=1";
		sql.execute();
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			player=null;
		}		
		else{
			player=new PlayerAccount(dataBound.Rows[0]);
		}
		return player;
}
	
	/// <summary>
	/// If execute throws SqliteException, the error is logged and null is returned without reading
	/// a result.
	/// </summary>
	public virtual PlayerAccount getPlayerIfDrinksSyncingRequired(){
		PlayerAccount player=null;
		SQLStatement sql=new SQLStatement();
		sql.sqlConnection=connection;		
		sql.text="SELECT * FROM player WHERE isDrinksSyncRequired=1";
		try {
			sql.execute();
		}
		catch(SqliteException err) {
			Debug.LogError(err);
			return null;
		}
		DataTable dataBound=sql.getResult();
		var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
		if(returnedRecordCount==0) {				
			player=null;
		}		
		else{
			player=new PlayerAccount(dataBound.Rows[0]);
		}
		return player;
	}
	
	/// <summary>
	/// Followed players are returned by points, highest first. Null is returned both when there are
	/// none and when the query fails.
	/// </summary>
	public virtual List<STFriend> loadFollowedPlayers(){
		
		try{
			SQLStatement sql;
			sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="select * from friends where type=:type and following=:following order by points desc";
			sql.parameters[":type"]="following";
			sql.parameters[":following"]=true;
			
			sql.execute();
			DataTable dataBound=sql.getResult();
			var returnedRecordCount=(dataBound.Rows==null)?0:dataBound.Rows.Count;
			if(returnedRecordCount==0) {	
				return null;
			}		
			var following= new List<STFriend>();
			for(int i=0;i<returnedRecordCount;i++){
				following.Add(new STFriend(dataBound.Rows[i]));
				
			}
			return following;
		}
		catch(SqliteException err) {
			Debug.LogError(err);
			
		}
		return null;
	}
	/// <summary>
	/// Each friend goes through its own insert, so one that fails is logged while the rest are
	/// still written.
	/// </summary>
	public virtual void insertFollowedPlayers(List<STFriend> following){
		for(int i=0;i<following.Count;i++){
			insertFollowedPlayer(following[i]);
		}
	}
	
	/// <summary>
	/// The type is fixed to "following", so together with playerId it forms the replace key. Avatar
	/// fields are bound inside their own try. If reading the avatar throws, the remaining avatar
	/// parameters stay unset and the insert still runs.
	/// </summary>
	public virtual void insertFollowedPlayer(STFriend friend){
		
		try{
			SQLStatement sql=new SQLStatement();
			sql.sqlConnection=connection;
			sql.text="INSERT OR REPLACE into friends "
				+"(type, playerId, following, displayName, "
				+"trophy, onlineProfile, sex, handed, backhandHands,"
				+"hairStyle, headGear, skinColour, hairColour , hatColour,"
				+"clothes, racquet, shoes, points, previousPoints ) VALUES  "
				+"(:type, :playerId, :following, :displayName, "
				+":trophy, :onlineProfile, :sex, :handed, :backhandHands,"
				+":hairStyle, :headGear, :skinColour, :hairColour , :hatColour,"
				+":clothes, :racquet, :shoes, :points, :previousPoints );";
			sql.parameters[":type"]="following";
			sql.parameters[":playerId"]=friend.player.playerId;
			sql.parameters[":following"]=friend.following; 
			sql.parameters[":displayName"]=friend.player.displayName; 
			sql.parameters[":trophy"]=friend.player.trophy; 
			sql.parameters[":onlineProfile"]=friend.player.onlineProfile;
			
			sql.parameters[":points"]=friend.points;             
			sql.parameters[":previousPoints"]=friend.previousPoints;             
			try {
				sql.parameters[":sex"]=(friend.player.avatar.female==false)?"male":"female";
				sql.parameters[":handed"]=(friend.player.avatar.leftHanded==false)?"right":"left"; 
				sql.parameters[":backhandHands"]=(friend.player.avatar.twoHandedBackhand==false)?"1":"2"; 
				sql.parameters[":hairStyle"]=friend.player.avatar.hairStyle; 
				sql.parameters[":headGear"]=friend.player.avatar.headGear; 
				sql.parameters[":skinColour"]=STCommon.RGBToHex(friend.player.avatar.skinColour).ToString();
				sql.parameters[":hairColour"]=STCommon.RGBToHex(friend.player.avatar.hairColour).ToString();
				sql.parameters[":hatColour"]=STCommon.RGBToHex(friend.player.avatar.hatColour).ToString();
				sql.parameters[":clothes"]=friend.player.avatar.clothes; 
				sql.parameters[":racquet"]=friend.player.avatar.racquet; 
				sql.parameters[":shoes"]=friend.player.avatar.shoes;
			} catch (Exception e) {
				
			}
			sql.execute();
		}
		catch(SqliteException err) {
			Debug.LogError(err);
		}
	}
	
	/// <summary>
	/// Opens the database on first use, and again when _connection is null or its inner connection
	/// is null, for example after dispose.
	/// </summary>
	public virtual SQLConnection connection {
		get { 
			if(_connection==null || _connection.connection==null){
				_connection =new SQLConnection ();
	            _connection.open(databasePath);
			}
			return _connection;			
		}
	}
	
	/// <summary>
	/// Closes and forgets the cached connection; any later query reopens it through the connection
	/// property.
	/// </summary>
	public virtual void dispose(){
		if(_connection!=null){
        	_connection.close();
			_connection=null;
		}
        
	}
}
