/*
 * Sends login and account-creation requests to one auth endpoint. Both public entry points build
 * the same payload through jsonAuthData, differing only by the registration flag. Each creates a
 * fresh JsonRequest in the shared request field and routes the reply to parseResponse or
 * parseError.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;


[System.Serializable]
public class GarteNoLogin
{
	private readonly string authUrl;
	
	private JsonRequest request;
	
	public GarteNoLogin()
	{
		authUrl = "/api/tennistour/player/auth";
	}

	public virtual void sendLogin( string login, string password )
	{
		// With the registration flag false, the payload carries no "register" key.
		Hashtable jsonResponse = jsonAuthData(login, password, false);
		// Each call replaces the stored request, so this object references only the latest one.
		request = new JsonRequest ();
		request.complete.add(new Action<LitJson.JsonData>(parseResponse));
		request.failed.add(new Action<string>(parseError)); 
		request.postRequest(authUrl, jsonResponse);
	}
	
    public virtual void createAccount( string email, string password ) 
    {
			// The true flag adds the "register" key, which is the only difference from sendLogin.
			Hashtable jsonResponse = jsonAuthData(email, password, true);
			request = new JsonRequest ();
			request.complete.add(new Action<LitJson.JsonData>(parseResponse));
			request.failed.add(new Action<string>(parseError)); 
			request.postRequest(authUrl, jsonResponse);
    }
		
	
	//Build authentication request data as JSON
	public virtual Hashtable jsonAuthData(string login, string password, bool isRegistration)
	{
		Hashtable jsonData = new Hashtable();
		jsonData.Add("method", "garteno");
		jsonData.Add("login", login);
		jsonData.Add("password", password);
		
		// For logins the key is absent rather than false, so a login sends method, login and
		// password, and a registration sends the same plus register:true.
		if (isRegistration) jsonData.Add("register", true);
		
		return jsonData;
	}
	
	//Parse results from our authentication request
	public virtual void parseResponse(LitJson.JsonData json)
	{
		int playerId = int.Parse(json["playerId"].ToString());
		string displayName = json["displayName"].ToString();
	}
	
	public virtual void parseError(string error)
	{
		Debug.Log(error);
	}
}
