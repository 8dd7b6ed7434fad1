/*
 * Turns game events into analytics messages and sends them through the SessionManager singleton.
 * Each public method copies its arguments as strings into a dictionary under fixed key names. It
 * then hands an event id and that dictionary to ConstructJson, which nests them into one
 * JsonObject. That object goes straight to ReportAnalytics with cb as the completion callback, so
 * each event is sent the moment its method is called and only failures leave a trace, in the error
 * log. The methods share no state beyond the constant tables, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using LitJson;
using static ServerUtilities;

/// <summary>
/// All members are static, so callers use it without creating an instance.
/// </summary>
public class AnalyticsSender
{
    /// <summary>
    /// Reported by name, not number: AccessMissionNextAction sends actionTaken.ToString(), so
    /// BossReward arrives as "BossReward", and reordering these members leaves the payload
    /// unchanged.
    /// </summary>
    public enum ActionTaken
    {
        Next,
        Shop,
        Replay,
        GachaUnlock,
        ItemUnlock,
        MountUnlock,
        Map,
        BossReward

    };

    /// <summary>
    /// Reported as its underlying integer (see AccessMissionContinue), so Cancel is 0, Ok is 1 and
    /// Facebook is 2; inserting or reordering members changes what the server receives.
    /// </summary>
    public enum ButtonPressed
    {
        Cancel,
        Ok,
        Facebook
    };


    /// <summary>
    /// Event ids written to the "evid" field; each public method sends exactly one of these, and no
    /// two methods share one.
    /// </summary>
    private const string STARTGAME = "STARTGAME";
    private const string ACCESSMAP = "ACCESSMAP";
    private const string MISSIONPRESCREEN = "MISSIONPRESCREEN";
    private const string MISSIONNEXTACTION = "MISSIONNEXTACTION";
    private const string CONTINUEMISSION = "CONTINUEMISSION";
    private const string CURRENTDECKINFO = "CURRENTDECKINFO";
    private const string CUSTOMIZEDCHARADECK = "CUSTOMIZEDCHARADECK";
    private const string CHARACTERINFO = "CHARACTERINFO";
    private const string CUSTOMIZECREATUREDECK = "CUSTOMIZECREATUREDECK";
    private const string CUSTOMIZEMOUNTDECK = "CUSTOMIZEMOUNTDECK";
    private const string ITEMINFO = "ITEMINFO";
    private const string ACCESSENERGYSHOP = "ACCESSENERGYSHOP";
    private const string ACCESSCOINSHOP = "ACCESSCOINSHOP";
    private const string ACCESSINVITEPAGE = "ACCESSINVITEPAGE";
    private const string ACCESSRANKING = "ACCESSRANKING";
    private const string REWARD = "REWARD";
    private const string ACCESSINBOX = "ACCESSINBOX";
    private const string RECEIVENOTIFCATION = "RECEIVENOTIFCATION";
    private const string LLPREVIEW = "LLPREVIEW";
    private const string ACCESSHELP = "ACCESSHELP";
    private const string CLIENTERROR = "CLIENTERROR";
    private const string TRANSITIONSTART = "TRANSITIONSTART";
    private const string TRANSITIONEND = "TRANSITIONEND";
	

	/// <summary>
	/// Payload key names written into the nested "evpl" object. Several are shared between events
	/// (mission_num, sku_id, the object_ keys, the screen and mission transition keys), so renaming
	/// one changes every event that uses it.
	/// </summary>
	private const string KEY_IXDALOR_ID = "ixdalor_id";
	private const string KEY_IXDALOR_NICKNAME = "ixdalor_nickname";
    private const string KEY_FB_ID = "player_fb_id";
    private const string KEY_FB_AGE = "player_fb_age";
    private const string KEY_FB_GENDER = "player_fb_gender";

	private const string KEY_MISSION_NUM = "mission_num";
    /// <summary>
    /// current_num_stars and number_of_stars are separate keys: the pre-screen event sends only the
    /// first, the continue event only the second, and the next-action event both.
    /// </summary>
    private const string KEY_MISSION_STARS = "current_num_stars";
    private const string KEY_NUMBER_STARS = "number_of_stars";
    private const string KEY_ACTION_TAKEN = "action_taken";

    private const string KEY_CONTINUE_DISTANCE = "continue_distance";
    private const string KEY_RELOADED_CURRENCY = "reloaded_currency";
    private const string KEY_PRICE = "price";
    private const string KEY_BUTTON_CLICKED = "button_clicked";
    private const string KEY_PURCHASE_SUCCESS = "purchase_outcome";

    private const string KEY_TOTAL_FRAMES = "total_frames";
    private const string KEY_FPS_DEADZONE_MAX = "fps_dzmax";
    private const string KEY_FPS_DEADZONE_MIN = "fps_dzmin";
    private const string KEY_FRAMES_ABOVE_DEADZONE_MAX = "frames_above_dzmax";
    private const string KEY_FRAMES_BELOW_DEADZONE_MIN = "frames_below_dzmin";
    private const string KEY_FPS_MEAN = "fps_mean";

    private const string KEY_CURR_CHARA_ID = "current_chara_id";
    private const string KEY_CHARACTER_LEVEL = "current_chara_lvl";

    private const string KEY_MOUNT_ID = "current_mount_id";
    private const string KEY_MOUNT_LEVEL = "current_mount_lvl";

    /// <summary>
    /// Four fixed creature slots, each with an id key and a level key; CurrentDeckInfo sends all
    /// eight whatever the arguments hold.
    /// </summary>
    private const string KEY_PET_ID_1 = "current_creature_id1";
    private const string KEY_PET_LEVEL_1 = "current_creature_id1_lvl";
    private const string KEY_PET_ID_2 = "current_creature_id2";
    private const string KEY_PET_LEVEL_2 = "current_creature_id2_lvl";
    private const string KEY_PET_ID_3 = "current_creature_id3";
    private const string KEY_PET_LEVEL_3 = "current_creature_id3_lvl";
    private const string KEY_PET_ID_4 = "current_creature_id4";
    private const string KEY_PET_LEVEL_4 = "current_creature_id4_lvl";

    private const string KEY_SCORE_BOOST = "base_score_boost";
    private const string KEY_MAGNET_BOOST = "magnet_boost";
    private const string KEY_INVINCIBLE_BOOST = "invincible_boost";
    private const string KEY_2X_COIN_BOOST = "2x_coin_boost";
    private const string KEY_WARP_BOOST = "warp_boost";

    private const string KEY_CHARACTER_ID = "chara_id";
    private const string KEY_PLAYER_OWNS = "player_owns";

    private const string KEY_CHARACTER_ID_FROM = "chara_id_from";
    private const string KEY_CHARACTER_LEVEL_FROM = "chara_from_lvl";
    private const string KEY_CHARACTER_ID_TO = "chara_id_to";
    private const string KEY_CHARACTER_LEVEL_TO = "chara_to_lvl";
    private const string KEY_SCORE_MULT_FROM = "chara_from_score_mult";
    private const string KEY_SCORE_MULT_TO = "chara_to_score_mult";
    private const string KEY_SKILL1_TYPE_FROM = "chara_skill1_type_from";
    private const string KEY_SKILL1_TYPE_TO = "chara_skill1_type_to";
    private const string KEY_SKILL1_VALUE_FROM = "chara_skill1_value_from";
    private const string KEY_SKILL1_VALUE_TO = "chara_skill1_value_to";
    private const string KEY_SKILL2_TYPE_FROM = "chara_skill2_type_from";
    private const string KEY_SKILL2_TYPE_TO = "chara_skill2_type_to";
    private const string KEY_SKILL2_VALUE_FROM = "chara_skill2_value_from";
    private const string KEY_SKILL2_VALUE_TO = "chara_skill2_value_to";
    private const string KEY_SKILL3_TYPE_FROM = "chara_skill3_type_from";
    private const string KEY_SKILL3_TYPE_TO = "chara_skill3_type_to";
    private const string KEY_SKILL3_VALUE_FROM = "chara_skill3_value_from";
    private const string KEY_SKILL3_VALUE_TO = "chara_skill3_value_to";
    private const string KEY_SKILL4_TYPE_FROM = "chara_skill4_type_from";
    private const string KEY_SKILL4_TYPE_TO = "chara_skill4_type_to";
    private const string KEY_SKILL4_VALUE_FROM = "chara_skill4_value_from";
    private const string KEY_SKILL4_VALUE_TO = "chara_skill4_value_to";
    private const string KEY_SKILL5_TYPE_FROM = "chara_skill5_type_from";
    private const string KEY_SKILL5_TYPE_TO = "chara_skill5_type_to";
    private const string KEY_SKILL5_VALUE_FROM = "chara_skill5_value_from";
    private const string KEY_SKILL5_VALUE_TO = "chara_skill5_value_to";

    private const string KEY_ITEM_ID = "sku_id";

    private const string KEY_REWARD_ID = "reward_id";
    private const string KEY_REWARD_TYPE = "reward_type";
    private const string KEY_EQUIV_VALUE = "received_equivalent_value";
    private const string KEY_FRIEND_FB_ID = "friend_fb_id";

    private const string KEY_NUM_MSGS = "num_messages";

    private const string KEY_MESSAGE_ID = "message_id";
    private const string KEY_MESSAGE_NAME = "message_name";
    private const string KEY_FOLLOWED_LINK = "followed_link";
    private const string KEY_OBJECT_TYPE = "object_type";
    private const string KEY_OBJECT_ID = "object_id";
    private const string KEY_OBJECT_NUM = "object_num";

    private const string KEY_SCREEN_ID = "screen_id";
    private const string KEY_SCREEN_NAME = "screen_name";
    private const string KEY_STATUS_CODE = "status_code";

    private const string KEY_SCREEN_FROM = "screen_from";
    private const string KEY_SCREEN_TO = "screen_to";
    private const string KEY_LOAD_TIME = "load_time";

    private const string KEY_MISSION_FROM = "mission_from";
    private const string KEY_MISSION_TO = "mission_to";

	public static ActionTaken AnalyticsAction;

    /// <summary>
    /// Completion callback passed with every report. It reads only resp.error and logs it when
    /// non-null; a success and the data argument are ignored, and nothing is retried.
    /// </summary>
    private static void cb(BaseResponse resp, JsonObject data)
    {
        //handle error
        if (resp.error != null)
            Log.Error("Analytics Sender Error: " + resp.error);
    }

	public static void StartGame(int ixdalorId, string ixdalorNickname)
	{
		// Dictionary.Add throws on a repeated key, so each method must use distinct keys; "" +
		// ixdalorId gives the same decimal text as ToString().
		Dictionary<string, string> values = new Dictionary<string, string>();
		values.Add(KEY_IXDALOR_ID, "" + ixdalorId);
		// The nickname is stored as given, with no "Unspecified" fallback for null.
		values.Add(KEY_IXDALOR_NICKNAME, ixdalorNickname);

        // Sent at once; because the callback only logs failures, the caller never learns whether
        // the event arrived.
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(STARTGAME, values), cb);
	}

	public static void AccessMap()
	{
        // Passing null skips the payload, so the message is just {"evid":"ACCESSMAP"}.
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSMAP, null), cb);
	}

    public static void AccessMissionPreScreen(int missionNum, int currentNumStars)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_MISSION_NUM, missionNum.ToString());
        values.Add(KEY_MISSION_STARS, currentNumStars.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(MISSIONPRESCREEN, values), cb);
    }

    public static void AccessMissionNextAction(int missionNum, int numStars, int currentNumStars, ActionTaken actionTaken, FPSCounter.Statistics fpsstats)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_MISSION_NUM, missionNum.ToString());
        values.Add(KEY_NUMBER_STARS, numStars.ToString());
        values.Add(KEY_MISSION_STARS, currentNumStars.ToString());
        // Enum name text, e.g. ActionTaken.Shop becomes "Shop".
        values.Add(KEY_ACTION_TAKEN, actionTaken.ToString());

        // Only this event carries FPS data; the two deadzone bounds come from FPSCounter's static
        // members, while the frame counts and the mean come from the statistics argument.
        values.Add(KEY_TOTAL_FRAMES, fpsstats.framesTotal.ToString());
        values.Add(KEY_FPS_DEADZONE_MAX, FPSCounter.FPSDeadzoneMax.ToString());
        values.Add(KEY_FPS_DEADZONE_MIN, FPSCounter.FPSDeadzoneMin.ToString());
        values.Add(KEY_FRAMES_ABOVE_DEADZONE_MAX, fpsstats.framesAboveDeadzoneMax.ToString());
        values.Add(KEY_FRAMES_BELOW_DEADZONE_MIN, fpsstats.framesBelowDeadzoneMin.ToString());
        values.Add(KEY_FPS_MEAN, fpsstats.meanFPS.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(MISSIONNEXTACTION, values), cb);
    }

    public static void AccessMissionContinue(int missionNum, int numStars, float distance, bool reloadedCurrency, int sku, int price, ButtonPressed buttonClicked, bool purchaseSuccess)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_MISSION_NUM, missionNum.ToString());
        values.Add(KEY_NUMBER_STARS, numStars.ToString());
        // float.ToString() uses the current culture, so 12.5 may arrive as "12,5" on a device
        // whose locale uses a comma decimal separator.
        values.Add(KEY_CONTINUE_DISTANCE, distance.ToString());
        // bool.ToString() yields "True" or "False", capitalised.
        values.Add(KEY_RELOADED_CURRENCY, reloadedCurrency.ToString());
        values.Add(KEY_ITEM_ID, sku.ToString());
        values.Add(KEY_PRICE, price.ToString());
        // Convert.ChangeType with the enum's own type code (Int32 here) turns it into its numeric
        // value, so ButtonPressed.Ok is sent as "1" rather than "Ok".
        object code = Convert.ChangeType(buttonClicked, buttonClicked.GetTypeCode());
        values.Add(KEY_BUTTON_CLICKED, code.ToString());
        values.Add(KEY_PURCHASE_SUCCESS, purchaseSuccess.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CONTINUEMISSION, values), cb);
    }

    /// <summary>
    /// Sends seventeen values in one event: the character's and the mount's id and level, four
    /// creature id/level pairs, and five boost amounts.
    /// </summary>
    public static void CurrentDeckInfo(int characterId, int characterLevel, string mountId, int mountLevel, 
        string pet1Id, int pet1Level, string pet2Id, int pet2Level, string pet3Id, int pet3Level, string pet4Id, int pet4Level,
        float scoreBoost, float magnetBoost, float invincibleBoost, float coinBoost, float warpBoost)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        // Concatenating with string.Empty turns a null mountId into "", while numbers get their
        // usual text; the pet ids below are added directly and stay null if null is passed.
        values.Add(KEY_CURR_CHARA_ID, string.Empty + characterId);
        values.Add(KEY_CHARACTER_LEVEL, string.Empty + characterLevel);
        values.Add(KEY_MOUNT_ID, string.Empty + mountId);
        values.Add(KEY_MOUNT_LEVEL, string.Empty + mountLevel);
        values.Add(KEY_PET_ID_1, pet1Id);
        values.Add(KEY_PET_LEVEL_1, string.Empty + pet1Level);
        values.Add(KEY_PET_ID_2, pet2Id);
        values.Add(KEY_PET_LEVEL_2, string.Empty + pet2Level);
        values.Add(KEY_PET_ID_3, pet3Id);
        values.Add(KEY_PET_LEVEL_3, string.Empty + pet3Level);
        values.Add(KEY_PET_ID_4, pet4Id);
        values.Add(KEY_PET_LEVEL_4, string.Empty + pet4Level);
        // The boost floats are formatted by the current culture, like the other floats here.
        values.Add(KEY_SCORE_BOOST, string.Empty + scoreBoost);
        values.Add(KEY_MAGNET_BOOST, string.Empty + magnetBoost);
        values.Add(KEY_INVINCIBLE_BOOST, string.Empty + invincibleBoost);
        values.Add(KEY_2X_COIN_BOOST, string.Empty + coinBoost);
        values.Add(KEY_WARP_BOOST, string.Empty + warpBoost);

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CURRENTDECKINFO, values), cb);
    }

    public static void AccessCharacterShop()
    {
        // The character shop uses the CUSTOMIZEDCHARADECK event id; like the other shop-access
        // methods, it sends no payload.
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CUSTOMIZEDCHARADECK, null), cb);
    }

    public static void ViewCharacterInfo(int characterId, bool playerOwns)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_CHARACTER_ID, characterId.ToString());
        values.Add(KEY_PLAYER_OWNS, playerOwns.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CHARACTERINFO, values), cb);
    }


    public static void AccessPetShop()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CUSTOMIZECREATUREDECK, null), cb);
    }

    public static void AccessMountShop()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CUSTOMIZEMOUNTDECK, null), cb);
    }

    /// <summary>
    /// missionNum is a string here and passed through unchanged, while the other mission methods
    /// take an int; itemId fills the same sku_id key that AccessMissionContinue fills with an int.
    /// </summary>
    public static void ViewItemInfo(string missionNum, string itemId)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_MISSION_NUM, missionNum);
        values.Add(KEY_ITEM_ID, itemId);

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ITEMINFO, values), cb);
    }


    public static void AccessEnergyShop()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSENERGYSHOP, null), cb);
    }

    public static void AccessCoinShop()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSCOINSHOP, null), cb);
    }

    public static void AccessInvitePage()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSINVITEPAGE, null), cb);
    }

    public static void AccessRanking()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSRANKING, null), cb);
    }

    /// <summary>
    /// Of the seven values, only rewardId and objectNum are strings, added unchanged with no null
    /// fallback; the rest are ints turned into decimal text, so friend_fb_id is sent as text such
    /// as "0".
    /// </summary>
    public static void AccessReward(string rewardId, int rewardType, int objectType, int objectId, string objectNum, int received_equivalent_value, int friend_fb_id)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_REWARD_ID, rewardId);
        values.Add(KEY_REWARD_TYPE, rewardType.ToString());
        values.Add(KEY_OBJECT_TYPE, objectType.ToString());
        values.Add(KEY_OBJECT_ID, objectId.ToString());
        values.Add(KEY_OBJECT_NUM, objectNum);
        values.Add(KEY_EQUIV_VALUE, received_equivalent_value.ToString());
        values.Add(KEY_FRIEND_FB_ID, friend_fb_id.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(REWARD, values), cb);
    }

    public static void AccessInbox(int numMessages)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_NUM_MSGS, numMessages.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSINBOX, values), cb);
    }

    public static void UserReceivedNotification(int messageId, string messageName, string followedLink, string objectType, int objectId, int objectNum)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_MESSAGE_ID, messageId.ToString());
        // Null strings become "Unspecified", so a call with all nulls and zeros yields three
        // "Unspecified" entries and three "0" entries.
        values.Add(KEY_MESSAGE_NAME, messageName ?? "Unspecified");
        values.Add(KEY_FOLLOWED_LINK, followedLink ?? "Unspecified");
        values.Add(KEY_OBJECT_TYPE, objectType ?? "Unspecified");
        values.Add(KEY_OBJECT_ID, objectId.ToString());
        values.Add(KEY_OBJECT_NUM, objectNum.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(RECEIVENOTIFCATION, values), cb);
    }

    /// <summary>
    /// Sends the same two keys as StartGame under a different event id; the nickname again has no
    /// null fallback.
    /// </summary>
    public static void LLPreview(int ixdalorId, string ixdalorNickname)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_IXDALOR_ID, ixdalorId.ToString());
        values.Add(KEY_IXDALOR_NICKNAME, ixdalorNickname);

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(LLPREVIEW, values), cb);
    }


    public static void AccessHelp()
    {
        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(ACCESSHELP, null), cb);
    }


    public static void ClientError(int screenId, string screenName, int statusCode)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_SCREEN_ID, screenId.ToString());
        // Only screenName has a fallback: ClientError(0, null, 0) sends screen_id "0", screen_name
        // "Unspecified" and status_code "0".
        values.Add(KEY_SCREEN_NAME, screenName ?? "Unspecified");
        values.Add(KEY_STATUS_CODE, statusCode.ToString());

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(CLIENTERROR, values), cb);
    }

    /// <summary>
    /// All four strings are stored as given, with no null fallback.
    /// </summary>
    public static void SendTransitionStart(string screenFrom, string screenTo, string missionFrom, string missionTo)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_SCREEN_FROM, screenFrom);
        values.Add(KEY_SCREEN_TO, screenTo);
        values.Add(KEY_MISSION_FROM, missionFrom);
        values.Add(KEY_MISSION_TO, missionTo);

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(TRANSITIONSTART, values), cb);
    }

    /// <summary>
    /// Uses the same screen and mission keys as SendTransitionStart and adds load_time, formatted
    /// by the current culture.
    /// </summary>
    public static void SendTransitionEnd(string screenFrom, string screenTo, float loadTime, string missionFrom, string missionTo)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(KEY_SCREEN_FROM, screenFrom);
        values.Add(KEY_SCREEN_TO, screenTo);
        values.Add(KEY_LOAD_TIME, loadTime.ToString());
        values.Add(KEY_MISSION_FROM, missionFrom);
        values.Add(KEY_MISSION_TO, missionTo);

        Singleton<SessionManager>.instance.ReportAnalytics(ConstructJson(TRANSITIONEND, values), cb);
    }


    /// <summary>
    /// Builds {"evid": evid, "evpl": {...}} with every payload value as a JSON string; for example,
    /// AccessInbox(3) yields {"evid":"ACCESSINBOX","evpl":{"num_messages":"3"}}.
    /// </summary>
    private static JsonObject ConstructJson(string evid, Dictionary<string, string> values)
    {
        JsonObject json = new JsonObject();
        json.SetString("evid", evid);

        // A null dictionary leaves out "evpl" entirely, whereas an empty dictionary still gets an
        // empty "evpl" object.
        if (values != null)
        {
            JsonObject jsonValues = new JsonObject();

            foreach (KeyValuePair<string, string> pair in values)
            {
                jsonValues.SetString(pair.Key, pair.Value);
            }

            json["evpl"] = jsonValues;
        }

        return json;
    }
}
