/*
 * Polls the session for the user's inbox rewards on a timer, keeps only rewards inside their
 * availability window, and maps each message id to its reward id. OnEnable starts the repeating
 * poll and OnDisable stops it. The updating flag skips a poll while a request is outstanding. The
 * response callback refilters the list, updates the count and fires onRewardsUpdated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class InboxManager : Singleton<InboxManager>
{
    public const string REWARD_KEY = "rewards";

	[SerializeField]
	private float refreshRate = 10f;
	private int inboxMessagesCount = 0;

	private List<JsonObject> rewardList = new List<JsonObject>();
    private Dictionary<string, string> rewardIdByMessageId = new Dictionary<string, string>();

	private bool updating = false;

	public Action onRewardsUpdated;
    
	void OnEnable()
	{
		// The first poll runs after 0.1 s, then every refreshRate seconds.
		InvokeRepeating("UpdateInboxMessages", 0.1f, refreshRate);
	}

	void OnDisable()
	{
		CancelInvoke("UpdateInboxMessages");
	}

	public int GetMessagesCount()
	{
		return inboxMessagesCount;
	}
	public List<JsonObject> GetMessages()
	{
		return rewardList;
	}
    public string GetRewardIdFromMessageId(string messageId)
    {
        if (rewardIdByMessageId.ContainsKey(messageId))
        {
            return rewardIdByMessageId[messageId];
        }
        // Unknown or filtered-out message ids give null.
        return null;
    }

    private void UpdateInboxMessages()
	{
		if (updating)
		{
			return;
		}

		updating = true;

		if (SessionManager.instance != null)
		{
			SessionManager.instance.GetUserInboxMessages((response, json) =>
			{
				// A response without a rewards key empties the list.
				if (json != null && json.Contains(REWARD_KEY))
				{
					rewardList = json.GetObjectList(REWARD_KEY);
				}
				else if (rewardList != null)
				{
					rewardList.Clear();
				}
				else
				{
					rewardList = new List<JsonObject>();
				}

                buildRewardIdList();

                inboxMessagesCount = rewardList.Count;

				if (onRewardsUpdated != null)
				{
					onRewardsUpdated();
				}

				updating = false;
			});
		}
        else
        {
            // Without a session, the current list is refiltered without notifying listeners.
            buildRewardIdList();
            updating = false;
        }

	}

	public void UpdateInbox()
	{
		UpdateInboxMessages();
	}

	public bool IsUpdating()
	{
		return updating;
	}

    private void buildRewardIdList()
    {
        rewardIdByMessageId.Clear();

        List<JsonObject> newReward = new List<JsonObject>();
       
        for (int i = 0; i < rewardList.Count; ++i )
        {
            RewardDataModel data = DMAccessManager.instance.GetSingle<RewardDataModel>("" + rewardList[i].GetInt("reward_id"));

            long endTime;
		    // The window ends at available_at plus the expiration hours in milliseconds; an
		    // expiration of 2 adds 7,200,000 ms.
		    endTime = HoursToMS(data.expiration) + rewardList[i].GetLong("available_at");
            long startTime = rewardList[i].GetLong("available_at");

		    if (TimeUtility.ServerTs < endTime && TimeUtility.ServerTs > startTime)
		    {
			    newReward.Add( rewardList[i] );
                // Two messages with the same id keep the later one's reward id.
                rewardIdByMessageId["" + rewardList[i].GetInt("id")] = "" + rewardList[i].GetInt("reward_id");
            }
        }

        // A new list replaces the field, so callers holding an earlier GetMessages result keep the
        // old list.
        rewardList = newReward;
    }

    private static long HoursToMS(float hours)
	{
		return (long)(hours * 60f * 60f * 1000f);
	}
}
