/*
 * Chooses the game server at startup. Start requests a server-list JSON and waits up to ten
 * seconds of frame time for it. The entry for the current client version, or the default entry,
 * replaces the production server in AppConfig. If exactly one server is then listed it is chosen
 * automatically; otherwise OnGUI draws one button per server. Choosing a server sets the dev
 * server, starts the orchestrator and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;

public class ServersSelectionPopUpController : MonoBehaviour 
{
	private const float MAX_LOAD_WAIT_TIME = 10.0f;
	
	public void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => {
            Init();
        });

		StartCoroutine( GetServerJSON() );
	}
	
	IEnumerator GetServerJSON()
	{		
		WWW request = new WWW("https://servers.example/server.production.json");
		
		float elapsedTime = 0.0f;
		
		// On timeout the loop exits and the response is read anyway; any failure in reading or
		// parsing it is caught below.
		while (!request.isDone) 
		{
			elapsedTime += Time.deltaTime;
			
			//Max time we wait for the load
			if ( elapsedTime >= MAX_LOAD_WAIT_TIME ) break;
			
			yield return null;
		}
		
		try
		{
			var json = JSON.Parse(request.text);
			string server = null;
			
			if ( json != null )
			{	
				// An entry for the client version takes priority over "default"; either one must
				// hold a "server" field.
				if ( json[AppConfig.clientVersion] != null ) //check app version to get the right server
				{
					server = (string)json[AppConfig.clientVersion]["server"];
				}
				else
				{
					server = (string)json["default"]["server"];
				}
			}
			
			if (!string.IsNullOrEmpty(server))
			{
				AppConfig.ResetServerList();
				AppConfig.SERVER_PROD = server;
			}
			else
			{
				// Thrown so that a missing server ends in the same catch as a parse error, leaving
				// the server list as it was.
				throw new UnityException("Couldn't grab servers from JSON");
			}
		}
		catch
		{
			//give up
			Log.Error("Couldn't find server json");
		}
		
        // The foreach with break just takes the one entry in the list.
        if( AppConfig.ServersList.Count == 1 ) {
            foreach( KeyValuePair<string, string> _server in AppConfig.ServersList ) {
	            GoToUrl( _server.Value );
                break;
            }
        }
		
		yield return null;
	}
	
	public void GoToUrl( string url ) {
		AppConfig.ServerDev = url;
		AppConfig.InitManager.StartOrchestrator();
		
		Destroy( );
	}
	
	void OnGUI() {
        if( AppConfig.ServersList.Count > 1 ) {
		// _yPos starts at 300, so the first += 0.2 leaves it above 1, which resets it to 0.2 and
		// moves _xPos from 0.1 to 0.5. Later buttons step down by 0.2 of the screen height and
		// start a new column 0.4 further right when they reach 1.
		float _yPos = 300f;
		float _xPos = 0.1f;

		float _width = Screen.width;
		float _height = Screen.height;

		float _buttonWidth = _width * 0.4f;
		float _buttonHeight = _height * 0.2f;
		foreach( KeyValuePair<string, string> _server in AppConfig.ServersList ) {
			_yPos += 0.2f;

			if( _yPos >= 1f ) {
				_yPos = 0.2f;
				_xPos += 0.4f;
			}
			// Centres each button on its computed screen fraction by subtracting half the button's
			// width and height.
			if( GUI.Button( new Rect( _width * _xPos - _buttonWidth * 0.5f, _height * _yPos - _buttonHeight * 0.5f, _buttonWidth, _buttonHeight ), "CLICK TO PLAY: " + _server.Key ) ) {
				GoToUrl( _server.Value );
			}
		}
		}
	}
	
	void Init()
	{
	}
	
	/// <summary>
	/// Destroys the whole GameObject, not just this component.
	/// </summary>
	void Destroy()
	{
        Object.Destroy( this.gameObject );
	}
}
