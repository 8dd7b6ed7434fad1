/*
 * Wraps two PubNub clients for one player: one listens on a shared presence channel plus the
 * player's own channel, the other on the match channel that publishing also targets. Subscribing
 * and publishing are Unity coroutines that yield each frame until PubNub's callback arrives.
 * matchChannelId must be set before SubscribeMatchChannel or PublishInformation runs.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using PubNubMessaging.Core;

public class PubnubConnection {
    private Pubnub playerPubnubConnection;
    /// <summary>
    /// Kept apart from the player client, so UnsubscribeFromMatchChannel acts only on match
    /// traffic.
    /// </summary>
    private Pubnub matchPubnubConnection;
    private string playerId;
    private string userChannelId;
    public string matchChannelId;

    public enum messageType
    {
        MatchRequest,
        MatchStart,
        FriendsPresence,
        MatchEnd,
        RoundEndUserScore,
        RoundSendItem,
        RoundResult,
        AchievementUnlocked
    }


    public PubnubConnection(string playerId, string userChannelId)
    {
        this.playerId = playerId;
        this.userChannelId = userChannelId;
        // playerId is assigned first because createPubnubConnection copies it into SessionUUID.
        playerPubnubConnection = createPubnubConnection();
        matchPubnubConnection = createPubnubConnection();
    }

    public Pubnub createPubnubConnection()
    {
        return new Pubnub(AppConfig.pubnubPublishKey, AppConfig.pubnubSubscribeKey, AppConfig.pubnubSecretKey, AppConfig.pubnubCipherKey, AppConfig.pubnubSslOn) { SessionUUID = playerId };
    }

    public IEnumerator SubscribeToPlayerChanel()
    {
        string presence_channel = "zoolander_presence";
        // PubNub takes a comma-separated list, giving "zoolander_presence,<userChannelId>".
        string channels = presence_channel + "," + userChannelId;

        // Forwards every value of the inner coroutine, so this one ends only once the subscription
        // connects.
        IEnumerator iterator = SubscribeToChanel(playerPubnubConnection, channels);
        while (iterator.MoveNext())
        {
            yield return iterator.Current;
        }
    }

    public IEnumerator SubscribeMatchChannel()
    {
        IEnumerator iterator = SubscribeToChanel(matchPubnubConnection, matchChannelId);
        while (iterator.MoveNext())
        {
            yield return iterator.Current;
        }
    }

    public IEnumerator SubscribeToChanel(Pubnub pubnub, string channels)
    {
        bool isSuscribeToChanel = false;
        // Only the connect callback sets the flag; the error callback does nothing, so a failed
        // subscribe keeps the loop below waiting.
        pubnub.Subscribe<string>(channels, ProcessMessage, delegate(string message) { isSuscribeToChanel = true; }, delegate(string message) { });

        // Waits for the connect callback, which may come several frames later.
        while (!isSuscribeToChanel) yield return 0;

        yield return 1;
    }

    public IEnumerator PublishInformation(string data)
    {
        bool isPublishInformation = false;
        // Success and error both set the flag, so the coroutine always ends; a failure is only
        // logged.
        matchPubnubConnection.Publish<string>(matchChannelId, data, delegate(string message) { isPublishInformation = true; }, delegate(string message) { isPublishInformation = true; Log.Error("PubnubConnection. Publish Information error. message: {0}", message); });

        // Waits for the publish result, sent or failed, which may come several frames later.
        while (!isPublishInformation) yield return 0;

        yield return 1;
    }

    public void UnsubscribeFromMatchChannel() 
    {
        matchPubnubConnection.TerminateCurrentSubscriberRequest();
    }

    void ProcessMessage(string message)
    {

    }

    private JsonData ParseMatchJson(string message)
    {
        Log.Warning("The message is " + message);
        JsonData json = JsonMapper.ToObject(message);
        // The message is a JSON array whose first element is a JSON string; its "t" integer maps
        // to messageType, e.g. 1 is MatchStart.
        JsonData matchJson = JsonMapper.ToObject((string)json[0]);
        Log.Warning("Request: " + ((messageType)(int)matchJson["t"]).ToString());
        Log.Warning("matchJson: " + matchJson.ToJson());
        return matchJson;
    }
}
