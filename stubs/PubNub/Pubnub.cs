// Stand-in for the PubNub Unity SDK (PubNubMessaging.Core): publish and subscribe between the Pubnub instances of this process, no network.
using System;
using System.Collections.Generic;
using LitJson;

namespace PubNubMessaging.Core
{
	public class Pubnub
	{
		class Subscriber
		{
			public Pubnub owner;
			public Action<string> callback;
		}

		// Subscribers by subscribe key and channel, shared by all instances.
		static Dictionary<string, List<Subscriber>> registry = new Dictionary<string, List<Subscriber>>();
		static long lastTimetoken;

		string subscribeKey;

		public string SessionUUID { get; set; }

		public Pubnub(string publishKey, string subscribeKey, string secretKey, string cipherKey, bool sslOn)
		{
			this.subscribeKey = subscribeKey;
			SessionUUID = Guid.NewGuid().ToString();
		}

		string Slot(string channel)
		{
			return subscribeKey + "/" + channel;
		}

		static T Cast<T>(string text)
		{
			return (T)(object)text;
		}

		// channel may list several channels separated by commas. connectCallback gets
		// [1,"Connected","<channel>"] per channel, synchronously; each message later published on
		// the channel reaches userCallback as [message as JSON, "<timetoken>", "<channel>"].
		public void Subscribe<T>(string channel, Action<T> userCallback, Action<T> connectCallback, Action<T> errorCallback)
		{
			if (string.IsNullOrEmpty(channel))
			{
				errorCallback(Cast<T>("[0,\"Invalid channel\"]"));
				return;
			}
			foreach (string name in channel.Split(','))
			{
				string ch = name.Trim();
				lock (registry)
				{
					List<Subscriber> list;
					if (!registry.TryGetValue(Slot(ch), out list))
					{
						list = new List<Subscriber>();
						registry[Slot(ch)] = list;
					}
					if (list.Exists(delegate(Subscriber s) { return s.owner == this; }))
					{
						continue;
					}
					Subscriber sub = new Subscriber();
					sub.owner = this;
					sub.callback = delegate(string text) { userCallback(Cast<T>(text)); };
					list.Add(sub);
				}
				connectCallback(Cast<T>(JsonMapper.ToJson(new object[] { 1, "Connected", ch })));
			}
		}

		// Delivers to every current subscriber of the channel before returning, then gives
		// userCallback [1,"Sent","<timetoken>"].
		public void Publish<T>(string channel, object message, Action<T> userCallback, Action<T> errorCallback)
		{
			if (string.IsNullOrEmpty(channel) || message == null)
			{
				errorCallback(Cast<T>("[0,\"Invalid channel or message\"]"));
				return;
			}
			string timetoken;
			List<Subscriber> targets = new List<Subscriber>();
			lock (registry)
			{
				lastTimetoken = Math.Max(lastTimetoken + 1, (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks);
				timetoken = lastTimetoken.ToString();
				List<Subscriber> list;
				if (registry.TryGetValue(Slot(channel), out list))
				{
					targets.AddRange(list);
				}
			}
			string text = JsonMapper.ToJson(new object[] { message, timetoken, channel });
			foreach (Subscriber sub in targets)
			{
				sub.callback(text);
			}
			userCallback(Cast<T>(JsonMapper.ToJson(new object[] { 1, "Sent", timetoken })));
		}

		// Ends every subscription of this instance; nothing more is delivered to it.
		public void TerminateCurrentSubscriberRequest()
		{
			lock (registry)
			{
				foreach (List<Subscriber> list in registry.Values)
				{
					list.RemoveAll(delegate(Subscriber s) { return s.owner == this; });
				}
			}
		}
	}
}
