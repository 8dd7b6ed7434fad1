/*
 * Loads rows from an SQLite game database into data model objects in two ways: hand-written cursor
 * readers that pull columns by position, and one DataModelReader per table that maps column names
 * to model fields. A static constructor registers each generated reader in a dictionary keyed by
 * model type. The generic helpers can then find the right SQL text and row callback from the type
 * argument alone. Connect opens the database through the base class and checks the config rows,
 * and the caching methods copy constants and tutorial key/value pairs into CacheManager. Lookups,
 * full-table loads and an asset bundle insert-or-update all return an AccessBase.Error where null
 * means success, with results passed out through out parameters.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>
/// Extends AccessBase, whose GetSingle, GetList, GetSingleObject, GetMultiObject and OpenReader run
/// the queries built here; the query methods in this class supply SQL text plus a callback that
/// turns cursor rows into models.
/// </summary>
public class DataModelAccess : AccessBase
{

    #region dynamically generated Code
    /// <summary>
    /// Matches the signature of the public GetAllXxx(out List&lt;T&gt;) methods and of
    /// GetAll&lt;T&gt;(out List&lt;T&gt;), so any of them can be handed to GenerateCacheDictionary
    /// as its loader.
    /// </summary>
    public delegate AccessBase.Error GetAllDelegate<T>(out List<T> list);
    #endregion

    /// <summary>
    /// Holds each registered DataModelReader&lt;T&gt; as object because the readers differ in type
    /// argument; lookups cast back with "as". It is declared above the reader fields, so static
    /// initialization creates it before the static constructor fills it. A type never added here
    /// makes the generic helpers' indexer throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<System.Type, object> TYPE_TO_READER = new Dictionary<System.Type, object>();

    /// <summary>
    /// NOTE: WHen adding new DB tables
    /// Step 1: add the table name abbrev
    /// </summary>
    #region dynamically generated Code

    private const string ASSET_BUNDLE_SELECT_SQL = "SELECT id,priority,iphone_hash,android_hash,osxeditor_hash FROM ASSET_BUNDLES ";
    /// <summary>
    /// Each row is a key/value pair of text, and ReadConstantsDataModel reads column 0 as the key
    /// and column 1 as the value, so the column order here must stay KEY then VALUE.
    /// </summary>
    private const string CONSTANTS_SELECT_SQL = "SELECT KEY,VALUE FROM CONSTANT";
    /// <summary>
    /// Connect's callback reads the key from column 0 and the matching value from column 1, so the
    /// selected column order is part of its contract.
    /// </summary>
    private const string CONFIG_SELECT_SQL = "SELECT KEY, VALUE FROM CONFIG";
    /// <summary>
    /// ReadTutorialKeyValueDataModel turns each row into one dictionary entry, taking column 0 as
    /// the key and column 1 as the value.
    /// </summary>
    private const string TUTORIAL_KEY_VALUE_SELECT_SQL = "SELECT key,value FROM TUTORIAL_KEY_VALUE ";


    /// <summary>
    /// Each generated reader is built from a table name and the matching static Create…Reader
    /// method that lists its column handlers. The readers are static, so every instance of this
    /// class shares them. Each one is added to TYPE_TO_READER by its Init method.
    /// </summary>
    private static DataModelReader<AreaDataModel> AREA_GENERATED_READER = new DataModelReader<AreaDataModel>("area", CreateAreaReader);
    private static DataModelReader<AssetBundlesDataModel> ASSET_BUNDLES_GENERATED_READER = new DataModelReader<AssetBundlesDataModel>("asset_bundles", CreateAssetBundlesReader);
    private static DataModelReader<BossDataModel> BOSS_GENERATED_READER = new DataModelReader<BossDataModel>("boss", CreateBossReader);
    private static DataModelReader<CharacterDataModel> CHARACTER_GENERATED_READER = new DataModelReader<CharacterDataModel>("character", CreateCharacterReader);
    private static DataModelReader<CharacterGrowthDataModel> CHARACTER_GROWTH_GENERATED_READER = new DataModelReader<CharacterGrowthDataModel>("character_growth", CreateCharacterGrowthReader);
    private static DataModelReader<CharacterSkillsDataModel> CHARACTER_SKILLS_GENERATED_READER = new DataModelReader<CharacterSkillsDataModel>("character_skills", CreateCharacterSkillsReader);
    private static DataModelReader<ConfigDataModel> CONFIG_GENERATED_READER = new DataModelReader<ConfigDataModel>("config", CreateConfigReader);
    private static DataModelReader<ConstantDataModel> CONSTANT_GENERATED_READER = new DataModelReader<ConstantDataModel>("constant", CreateConstantReader);
    private static DataModelReader<CreatureDataModel> CREATURE_GENERATED_READER = new DataModelReader<CreatureDataModel>("creature", CreateCreatureReader);
    private static DataModelReader<CreatureGrowthDataModel> CREATURE_GROWTH_GENERATED_READER = new DataModelReader<CreatureGrowthDataModel>("creature_growth", CreateCreatureGrowthReader);
    private static DataModelReader<GachaDataModel> GACHA_GENERATED_READER = new DataModelReader<GachaDataModel>("gacha", CreateGachaReader);
    private static DataModelReader<GachaExtraDataModel> GACHA_EXTRA_GENERATED_READER = new DataModelReader<GachaExtraDataModel>("gacha_extra", CreateGachaExtraReader);
    private static DataModelReader<GiftDataModel> GIFT_GENERATED_READER = new DataModelReader<GiftDataModel>("gift", CreateGiftReader);
    private static DataModelReader<HelpDataModel> HELP_GENERATED_READER = new DataModelReader<HelpDataModel>("help", CreateHelpReader);
    private static DataModelReader<ItemDataModel> ITEM_GENERATED_READER = new DataModelReader<ItemDataModel>("item", CreateItemReader);
    private static DataModelReader<MapDataModel> MAP_GENERATED_READER = new DataModelReader<MapDataModel>("map", CreateMapReader);
    private static DataModelReader<MissionDataModel> MISSION_GENERATED_READER = new DataModelReader<MissionDataModel>("mission", CreateMissionReader);
    private static DataModelReader<MissionPopupTextDataModel> MISSION_POPUP_TEXT_GENERATED_READER = new DataModelReader<MissionPopupTextDataModel>("mission_popup_text", CreateMissionPopupTextReader);
    private static DataModelReader<MountDataModel> MOUNT_GENERATED_READER = new DataModelReader<MountDataModel>("mount", CreateMountReader);
    private static DataModelReader<MountGrowthDataModel> MOUNT_GROWTH_GENERATED_READER = new DataModelReader<MountGrowthDataModel>("mount_growth", CreateMountGrowthReader);
    private static DataModelReader<MountSkillsDataModel> MOUNT_SKILLS_GENERATED_READER = new DataModelReader<MountSkillsDataModel>("mount_skills", CreateMountSkillsReader);
    private static DataModelReader<RewardDataModel> REWARD_GENERATED_READER = new DataModelReader<RewardDataModel>("reward", CreateRewardReader);
    private static DataModelReader<ShopDataModel> SHOP_GENERATED_READER = new DataModelReader<ShopDataModel>("shop", CreateShopReader);
    private static DataModelReader<ShopBundleDataModel> SHOP_BUNDLE_GENERATED_READER = new DataModelReader<ShopBundleDataModel>("shop_bundle", CreateShopBundleReader);
    private static DataModelReader<TipsDataModel> TIPS_GENERATED_READER = new DataModelReader<TipsDataModel>("tips", CreateTipsReader);
    /// <summary>
    /// TutorialKeyValueDataModel has a generated reader too, but CacheTutorialData does not use it
    /// and reads TUTORIAL_KEY_VALUE_SELECT_SQL by position instead, so keys are kept as well as
    /// values.
    /// </summary>
    private static DataModelReader<TutorialKeyValueDataModel> TUTORIAL_KEY_VALUE_GENERATED_READER = new DataModelReader<TutorialKeyValueDataModel>("tutorial_key_value", CreateTutorialKeyValueReader);

    #endregion
    /// <summary>
    /// Unlike the generated readers, this is an instance field and is never put into
    /// TYPE_TO_READER. As a result, the generic GetSingle, GetMultiByQuery and GetAll&lt;T&gt;()
    /// helpers cannot serve LocalizationItemDataModel; GetAllLocalizationItems uses this reader
    /// directly, and GetAll&lt;T&gt;(out) reaches it through that method.
    /// </summary>
    private DataModelReader<LocalizationItemDataModel> LOCALIZATION_UI_SELECT_SQL = new DataModelReader<LocalizationItemDataModel>("localization", CreateLocalizationItemReader);

    /// <summary>
    /// Step 2: Add the table to this list below to automatically generated the code 
    /// to load the database table into a data model class.
    /// </summary>
    static DataModelAccess()
    {
        #region dynamically generated Code
        // Each Init call adds one entry with Dictionary.Add. Calling one twice, or registering two
        // readers for the same model type, throws during type initialization, and every later use
        // of the class then fails with TypeInitializationException. The calls are independent of
        // each other.
        InitAreaDataModelReader();
        InitAssetBundlesDataModelReader();
        InitBossDataModelReader();
        InitCharacterDataModelReader();
        InitCharacterGrowthDataModelReader();
        InitCharacterSkillsDataModelReader();
        InitConfigDataModelReader();
        InitConstantDataModelReader();
        InitCreatureDataModelReader();
        InitCreatureGrowthDataModelReader();
        InitGachaDataModelReader();
        InitGachaExtraDataModelReader();
        InitGiftDataModelReader();
        InitHelpDataModelReader();
        InitItemDataModelReader();
        InitMapDataModelReader();
        InitMissionDataModelReader();
        InitMissionPopupTextDataModelReader();
        InitMountDataModelReader();
        InitMountGrowthDataModelReader();
        InitMountSkillsDataModelReader();
        InitRewardDataModelReader();
        InitShopDataModelReader();
        InitShopBundleDataModelReader();
        InitTipsDataModelReader();
        InitTutorialKeyValueDataModelReader();

        #endregion
    }

    /// <summary>
    /// Prepares a value for use inside a single-quoted SQL string literal by doubling each single
    /// quote, so a'b becomes a''b and the quote cannot end the literal early. A null value becomes
    /// an empty string, so a lookup with a null id compares against ''.
    /// </summary>
    private static string Quote(string value)
    {
        return value == null ? string.Empty : value.Replace("'", "''");
    }

    // The SQLiteDataReader is a cursor over a SQL statement. This method
    // iterates through that cursor using a caller-provided column interpreter.
    //
    // Not pretty, but no getting around it.
    private AssetBundleDataModel ReadAssetBundleDataModel(SqliteDataReader reader)
    {
        // Builds the singular AssetBundleDataModel, which is a different type from the generated
        // AssetBundlesDataModel, from the current row of ASSET_BUNDLE_SELECT_SQL.
        AssetBundleDataModel model = new AssetBundleDataModel();

        // colNo is advanced after every read, so the reads must follow the SELECT column order: 0
        // id, 1 priority, 2 iphone_hash, 3 android_hash. Reordering either the query or these
        // lines puts values into the wrong fields.
        int colNo = 0;
        model.id = reader.GetInt32(colNo++);
        model.priority = reader.GetInt32(colNo++);
        model.iPhoneHash = reader.GetString(colNo++);
        model.androidHash = reader.GetString(colNo++);
        //Not Scalable Windows and OSX is adding 1 extra column

        return model;
    }

    /// <summary>
    /// Appends the integer id unquoted after the trailing space of ASSET_BUNDLE_SELECT_SQL; id 7
    /// gives "... FROM ASSET_BUNDLES WHERE id=7". GetSingle runs this with ReadAssetBundleDataModel
    /// as the row callback.
    /// </summary>
    public AccessBase.Error GetSingleAssetBundle(int id, out AssetBundleDataModel m)
    {
        return GetSingle(ASSET_BUNDLE_SELECT_SQL + "WHERE id=" + id, out m, ReadAssetBundleDataModel);
    }

    /// <summary>
    /// Returns bundles sorted by priority and then by id, both ascending. This overload takes
    /// List&lt;AssetBundleDataModel&gt;, while the generated GetAllAssetBundles further down takes
    /// List&lt;AssetBundlesDataModel&gt; and orders by id descending; the compiler chooses between
    /// them by the list type passed.
    /// </summary>
    public AccessBase.Error GetAllAssetBundles(out List<AssetBundleDataModel> assetBundles)
    {
        return GetList(ASSET_BUNDLE_SELECT_SQL + "ORDER BY priority,id", out assetBundles, ReadAssetBundleDataModel);
    }

    /// <summary>
    /// Writes a bundle row, updating the existing row with the same id or inserting a new one. It
    /// returns null on success, a NotConnected error without querying when no connection is open,
    /// and an Exception error wrapping anything thrown along the way.
    /// </summary>
    public AccessBase.Error InsertAssetBundle(AssetBundleDataModel m)
    {
        try
        {
            if (!IsConnected())
            {
                return AccessBase.Error.NotConnected();
            }

            // The existence check and the write both happen inside the callback that receives the
            // select's reader, using a second command created from the same db connection.
            OpenReader("select id from ASSET_BUNDLES where id=" + m.id, (SqliteDataReader reader) =>
            {
                // A returned row means the id already exists, and then exactly one hash column is
                // changed; priority and the other hash are left as stored.
                if (reader.Read())
                {
                    using (SqliteCommand dbCmd = db.CreateCommand())
                    {
                        dbCmd.CommandText = "update asset_bundles set ";
                        // androidHash is checked first, so when both hashes are set only
                        // android_hash is written and iPhoneHash is ignored for this call.
                        if (m.androidHash != null)
                        {
                            dbCmd.CommandText += "android_hash=?";
                            SqliteParameter hashParam = dbCmd.CreateParameter();
                            hashParam.Value = m.androidHash;
                            dbCmd.Parameters.Add(hashParam);
                        }
                        else if (m.iPhoneHash != null)
                        {
                            dbCmd.CommandText += "iphone_hash=?";
                            SqliteParameter hashParam = dbCmd.CreateParameter();
                            hashParam.Value = m.iPhoneHash;
                            dbCmd.Parameters.Add(hashParam);
                        }
                        // The id is an int, so appending it needs no quoting, while the hash
                        // itself is passed through a positional ? parameter.
                        dbCmd.CommandText += " where id=" + m.id;
                        dbCmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // No row has this id, so a new row is inserted with id, priority and both hash
                    // columns.
                    using (var dbCmd2 = db.CreateCommand())
                    {
                        // Parameters bind to the ? marks in the order they are added, which must
                        // match the column list: id, priority, iphone_hash, android_hash.
                        // osxeditor_hash is not named, so SQLite gives it the column's default.
                        dbCmd2.CommandText = "INSERT INTO ASSET_BUNDLES(id,priority,iphone_hash,android_hash) VALUES(?,?,?,?)";

                        SqliteParameter param;

                        param = dbCmd2.CreateParameter();
                        param.Value = m.id;
                        dbCmd2.Parameters.Add(param);

                        param = dbCmd2.CreateParameter();
                        param.Value = m.priority;
                        dbCmd2.Parameters.Add(param);

                        // A missing hash is stored as an empty string rather than NULL, so a later
                        // positional read of that column returns "" for the platform that was not
                        // supplied.
                        param = dbCmd2.CreateParameter();
                        if (m.iPhoneHash != null)
                        {
                            param.Value = m.iPhoneHash;
                        }
                        else
                        {
                            param.Value = string.Empty;
                        }
                        dbCmd2.Parameters.Add(param);

                        param = dbCmd2.CreateParameter();
                        if (m.androidHash != null)
                        {
                            param.Value = m.androidHash;
                        }
                        else
                        {
                            param.Value = string.Empty;
                        }
                        dbCmd2.Parameters.Add(param);

                        dbCmd2.ExecuteNonQuery();
                    }
                }
            });
        }
        catch (System.Exception e)
        {
            // The exception text, stack trace included, becomes the error description; no
            // exception escapes to the caller.
            return new AccessBase.Error(AccessBase.Error.Code.Exception, e.ToString());
        }

        // Null signals success, the same convention as every other Error-returning method here.
        return null;
    }

    ///////////////////////////////  Database Constant ////////////////////////////////
    private ConstantsDataModel ReadConstantsDataModel(SqliteDataReader reader)
    {
        // Folds the whole CONSTANT key/value table into one ConstantsDataModel. The do/while
        // handles a row before advancing, so it expects the cursor to be on the first row already
        // when called, and it then consumes every remaining row.
        ConstantsDataModel model = new ConstantsDataModel();

        do
        {
            // Keys are matched exactly, including case and the mix of hyphen and underscore. A key
            // with no case is skipped, and a field whose key never appears keeps its default
            // value.
            switch (reader.GetString(0))
            {
                case "energy-recharge-rate":
                    // Values are stored as text and converted here, so "5" becomes 5, while
                    // non-numeric text makes Convert.ToInt32 throw FormatException and aborts the
                    // whole read.
                    model.energyRechargeRate = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "point_perfect_win":
                    model.pointPerfectWin = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "point_win":
                    model.pointWin = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "point_lose":
                    model.pointLose = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "point_perfect_lose":
                    model.pointPerfectLose = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "initial_player_hp":
                    model.initialPlayerHp = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "level_up_hp_increase":
                    model.levelUpHpIncrease = System.Convert.ToInt32(reader.GetString(1));
                    break;
                case "max_player_level":
                    model.maxPlayerLev = System.Convert.ToInt32(reader.GetString(1));
                    break;
            }
            
        }while (reader.Read());

        return model;
    }

    ///////////////////////////////  Database Config ////////////////////////////////
    public AccessBase.Error Connect(string path, out ConnectDataModel m)
    {
        // m is null on every failure path, so callers must test the returned error before using
        // it.
        m = null;
        try
        {
            // Opens the database through the base-class overload; an error from it is returned
            // unchanged and the config table is not read.
            AccessBase.Error error = Connect(path);
            if (error != null)
            {
                return error;
            }

            string version = null;
            string assetUrl = null;
            // version and assetUrl are captured locals assigned from inside the callback; each
            // stays null if its key is missing from the table.
            OpenReader(CONFIG_SELECT_SQL, delegate(SqliteDataReader reader)
            {
                // Unlike the do/while row readers, this callback itself advances to the first row,
                // so it also handles an empty table, leaving both locals null.
                while (reader.Read())
                {
                    int colNo = 0;
                    string key = reader.GetString(colNo++);
                    switch (key)
                    {
                        case "VERSION":
                            version = reader.GetString(colNo++);
                            break;
                        case "ASSET_URL":
                            assetUrl = reader.GetString(colNo++);
                            break;
                        default:
                            // Any key other than these two aborts the whole Connect through the
                            // catch below, so adding a config row also needs a new case here.
                            throw new System.Exception("Unknown key in config table: " + key);
                    }
                }
            });

            // Both keys are required; a missing one is handled like any other failure, closing the
            // connection.
            if (version == null || assetUrl == null)
            {
                throw new System.Exception("Could not read required fields out of the config table");
            }

            // Add loaded data to the model
            m = new ConnectDataModel();
            m.hash = HashUtility.MD5(path);
            // VERSION must hold decimal integer text, for example "12" gives 12; anything else
            // makes int.Parse throw and the connection is dropped.
            m.version = int.Parse(version);
            m.assetUrl = assetUrl;
        }
        catch (System.Exception x)
        {
            // Closing and clearing db means a failed Connect, including one caused by bad config
            // rows, leaves no open connection behind; the caller has to call Connect again.
            db.Close();
            db = null;
            return AccessBase.Error.Exception(x);
        }

        return null;
    }

    /// <summary>
    /// Loads every row through the given loader and indexes the models by their string id, so ids 3
    /// and 5 become keys "3" and "5". The loader's error is passed out to the caller. Two models
    /// with the same id make Dictionary.Add throw ArgumentException.
    /// </summary>
    Dictionary<string, T> GenerateCacheDictionary<T>(GetAllDelegate<T> getAllCb, out AccessBase.Error error) where T : BaseDataModel
    {
        List<T> allList = new List<T>();
        error = getAllCb(out allList);
        Dictionary<string, T> dic = new Dictionary<string, T>();
        foreach (T dm in allList)
        {
            dic.Add(dm.id, dm);
        }
        return dic;
    }
    /// <summary>
    /// Reads the CONSTANT table as one object and stores it in CacheManager.constantsDM; on error
    /// the previously cached value is left in place.
    /// </summary>
    public AccessBase.Error CacheConstants()
    {
        ConstantsDataModel constantsDM;
        // GetSingle hands the cursor to ReadConstantsDataModel, which builds one model from all
        // rows rather than one model per row.
        AccessBase.Error error = GetSingle(CONSTANTS_SELECT_SQL, out constantsDM,ReadConstantsDataModel);
        if (error != null)
        {
            return error;
        }
        // CacheManager.constantsDM is static, so the loaded constants are shared by every reader
        // of CacheManager until the next successful call replaces them.
        CacheManager.constantsDM = constantsDM;

        return null;
    }

    ///////////////////////////////  TUTORIAL_KEY_VALUE ////////////////////////////////
    public AccessBase.Error CacheTutorialData()
    {
        // Stores the tutorial table as a plain string-to-string dictionary in
        // CacheManager.tutorialKeyValueDM; the stored value changes only when the read succeeds.
        Dictionary<string, string> tutorialDataModel;
        // GetSingle is instantiated with Dictionary<string, string> as its result type, and
        // ReadTutorialKeyValueDataModel fills that dictionary from every row.
        AccessBase.Error error = GetSingle<Dictionary<string, string>>(TUTORIAL_KEY_VALUE_SELECT_SQL, out tutorialDataModel, ReadTutorialKeyValueDataModel);
        if (error != null)
        {
            return error;
        }
        CacheManager.tutorialKeyValueDM = tutorialDataModel;

        return null;
    }

    ///////////////////////////////  Database Cache ////////////////////////////////
    public AccessBase.Error CacheRequiredTables()
    {
        {
            // Constants load first; if they fail, the method returns at once and the tutorial data
            // is not loaded at all.
            AccessBase.Error e = CacheConstants();
            if (e != null)
            {
                return e;
            }
        }

        {
            // The braces give each step its own scope, so both can declare a variable named e.
            AccessBase.Error e = CacheTutorialData();
            if (e != null)
            {
                return e;
            }
        }


        // Null means both caches were filled in this call.
        return null;
    }

    #region *** Generic Helpers ***
    /// <summary>
    /// Appends the id unquoted after " WHERE id = ", so it suits numeric ids such as "12"; the text
    /// goes into the SQL exactly as given.
    /// </summary>
    public T GetSingle<T>(string id) where T : BaseDataModel, new()
    {
        return GetSingleByQuery<T>(" WHERE id = " + id);
    }

    /// <summary>
    /// Converts the int to its decimal text, for example 12 to "12", and reuses the string
    /// overload.
    /// </summary>
    public T GetSingle<T>(int id) where T : BaseDataModel, new()
    {
        return GetSingle<T>(id.ToString());
    }

    /// <summary>
    /// Looks up the registered reader for T and appends the caller's clause after a space, so "
    /// WHERE id = 12" follows the reader's sqlRequest. The clause is raw SQL. The model is returned
    /// directly, with no Error object.
    /// </summary>
    public T GetSingleByQuery<T>(string whereClause) where T : BaseDataModel, new()
    {
        System.Type t = typeof(T);
        // The indexer throws KeyNotFoundException for any T that the static constructor never
        // registered, LocalizationItemDataModel included.
        DataModelReader<T> readerHelper = TYPE_TO_READER[t] as DataModelReader<T>;
        return GetSingleObject<T>(readerHelper.sqlRequest + " " + whereClause, readerHelper.MakeSqlRequest);
    }

    /// <summary>
    /// Same lookup as GetSingleByQuery but returns every matching row through GetMultiObject.
    /// Because the clause is appended verbatim, it may also carry ORDER BY or LIMIT text.
    /// </summary>
    public List<T> GetMultiByQuery<T>(string whereClause) where T : BaseDataModel, new()
    {
        System.Type t = typeof(T);
        DataModelReader<T> readerHelper = TYPE_TO_READER[t] as DataModelReader<T>;
        return GetMultiObject<T>(readerHelper.sqlRequest + " " + whereClause, readerHelper.MakeSqlRequest);
    }

    /// <summary>
    /// Runs the reader's sqlRequest with no clause, so rows come back in SQLite's default order
    /// rather than the id-descending order of the GetAllXxx methods.
    /// </summary>
    public List<T> GetAll<T>() where T : BaseDataModel, new()
    {
        System.Type t = typeof(T);
        DataModelReader<T> readerHelper = TYPE_TO_READER[t] as DataModelReader<T>;
        return GetMultiObject<T>(readerHelper.sqlRequest, readerHelper.MakeSqlRequest);
    }

    /// <summary>
    /// Dispatches on T to a fixed set of typed loaders: localization items, tips, map, mount, shop,
    /// gacha, creature, item, boss, constant, mission popup text, reward and help. Any other type
    /// returns a WrongDataModel error with q set to null, even one that has a generated loader,
    /// such as AreaDataModel.
    /// </summary>
    public AccessBase.Error GetAll<T>(out List<T> q) where T: BaseDataModel {
        AccessBase.Error error = null;
        System.Type t = typeof(T);
        // Types are compared for exact equality, so a subclass of a listed model falls through to
        // the error branch.
        if (t == typeof(LocalizationItemDataModel)){
            List<LocalizationItemDataModel> result;
            error = GetAllLocalizationItems(out result);
            // In this branch T equals the list's element type, so the "as" conversion always
            // yields the same list rather than null.
            q = result as List<T>;
        }
        else if (t == typeof(TipsDataModel)){
            List<TipsDataModel> result;
            error = GetAllTips(out result);
            q = result as List<T>;
        }
        else if (t == typeof(MapDataModel)){
            List<MapDataModel> result;
            error = GetAllMap(out result);
            q = result as List<T>;
        }
        else if (t == typeof(MountDataModel)){
            List<MountDataModel> result;
            error = GetAllMount(out result);
            q = result as List<T>;
        }
        else if (t == typeof(ShopDataModel)){
            List<ShopDataModel> result;
            error = GetAllShop(out result);
            q = result as List<T>;
        }
        else if (t == typeof(GachaDataModel)){
            List<GachaDataModel> result;
            error = GetAllGacha(out result);
            q = result as List<T>;
        }
        else if (t == typeof(CreatureDataModel)){
            List<CreatureDataModel> result;
            error = GetAllCreature(out result);
            q = result as List<T>;
        } else if (t == typeof(ItemDataModel)){
            List<ItemDataModel> result;
            error = GetAllItem(out result);
            q = result as List<T>;
        } else if (t == typeof(BossDataModel)){
            List<BossDataModel> result;
            error = GetAllBoss(out result);
            q = result as List<T>;
        } else if (t == typeof(ConstantDataModel)){
            List<ConstantDataModel> result;
            error = GetAllConstant(out result);
            q = result as List<T>;
        } 
        else if (t == typeof(MissionPopupTextDataModel)){
            List<MissionPopupTextDataModel> result;
            error = GetAllMissionPopupText(out result);
            q = result as List<T>;
        }

        else if (t == typeof(RewardDataModel)) {
            List<RewardDataModel> result;
            error = GetAllReward(out result);
            q = result as List<T>;
        }

        else if (t == typeof(HelpDataModel)){
            List<HelpDataModel> result;
            error = GetAllHelp(out result);
            q = result as List<T>;
        }

        else{
            // The type's full name is passed to WrongDataModel so the error identifies which model
            // was asked for.
            error = AccessBase.Error.WrongDataModel(t.ToString());
            q = null;
        }
        return error;
    }
    #endregion


    #region dynamically generated Code

    /// <summary>
    /// Lists, for the area table, which column name feeds which model field; each lambda stores a
    /// value from ReadOneValue into dmReader.model. The same pattern, one AddItem per column, is
    /// used by every Create…Reader below.
    /// </summary>
    private static void CreateAreaReader(DataModelReader<AreaDataModel> dmReader)
    {
        dmReader.AddItem("bgm_id", () => { dmReader.model.bgmId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("boss_end", () => { dmReader.model.bossEnd = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("boss_start", () => { dmReader.model.bossStart = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("end_point", () => { dmReader.model.endPoint = dmReader.ReadOneValue<int>(); });
        // Ids are read as integers and stored on the model as decimal text, so 42 becomes "42",
        // the form used by the string-keyed lookups and by GenerateCacheDictionary.
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("release_area_id", () => { dmReader.model.releaseAreaId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("release_map_id", () => { dmReader.model.releaseMapId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("start_point", () => { dmReader.model.startPoint = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleArea(string id, out AreaDataModel m)
    {
        // Unlike the generic GetSingle<T>, this escapes the id with Quote and wraps it in single
        // quotes, so "7" gives WHERE id='7'; the same lookup shape repeats for each table below.
        return GetSingle(AREA_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, AREA_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllArea(out List<AreaDataModel> data)
    {
        // Sorting happens in SQL on the stored column before ids become text, so it follows the
        // column's values rather than the string order of the model ids.
        return GetList<AreaDataModel>(AREA_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, AREA_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitAreaDataModelReader()
    {
        // Called once from the static constructor; the Add here throws if AreaDataModel is already
        // registered.
        TYPE_TO_READER.Add(typeof(AreaDataModel), AREA_GENERATED_READER);
    }

    /// <summary>
    /// Also maps osxeditor_hash, which the hand-written ReadAssetBundleDataModel leaves unread, and
    /// keeps id as text like the other generated models.
    /// </summary>
    private static void CreateAssetBundlesReader(DataModelReader<AssetBundlesDataModel> dmReader)
    {
        dmReader.AddItem("android_hash", () => { dmReader.model.androidHash = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("iphone_hash", () => { dmReader.model.iphoneHash = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("osxeditor_hash", () => { dmReader.model.osxeditorHash = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("priority", () => { dmReader.model.priority = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleAssetBundles(string id, out AssetBundlesDataModel m)
    {
        return GetSingle(ASSET_BUNDLES_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, ASSET_BUNDLES_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllAssetBundles(out List<AssetBundlesDataModel> data)
    {
        return GetList<AssetBundlesDataModel>(ASSET_BUNDLES_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, ASSET_BUNDLES_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitAssetBundlesDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(AssetBundlesDataModel), ASSET_BUNDLES_GENERATED_READER);
    }

    /// <summary>
    /// Boss rows: every mapped column except key_name and key_description is read as an integer.
    /// </summary>
    private static void CreateBossReader(DataModelReader<BossDataModel> dmReader)
    {
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("attack_pattern", () => { dmReader.model.attackPattern = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("attack_speed", () => { dmReader.model.attackSpeed = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("blue_fact_bronze", () => { dmReader.model.blueFactBronze = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("blue_fact_gold", () => { dmReader.model.blueFactGold = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("blue_fact_silver", () => { dmReader.model.blueFactSilver = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("green_fact_bronze", () => { dmReader.model.greenFactBronze = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("green_fact_gold", () => { dmReader.model.greenFactGold = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("green_fact_silver", () => { dmReader.model.greenFactSilver = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("health", () => { dmReader.model.health = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("movement_pattern", () => { dmReader.model.movementPattern = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("red_fact_bronze", () => { dmReader.model.redFactBronze = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("red_fact_gold", () => { dmReader.model.redFactGold = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("red_fact_silver", () => { dmReader.model.redFactSilver = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleBoss(string id, out BossDataModel m)
    {
        return GetSingle(BOSS_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, BOSS_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllBoss(out List<BossDataModel> data)
    {
        return GetList<BossDataModel>(BOSS_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, BOSS_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitBossDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(BossDataModel), BOSS_GENERATED_READER);
    }

    /// <summary>
    /// Character rows: five skill type/value pairs are flattened into numbered fields skill1 to
    /// skill5, and score_multiplier is read as an integer here, unlike in the creature reader.
    /// </summary>
    private static void CreateCharacterReader(DataModelReader<CharacterDataModel> dmReader)
    {
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("base_type", () => { dmReader.model.baseType = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("lvl_up_chara_id", () => { dmReader.model.lvlUpCharaId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("lvl_up_cost", () => { dmReader.model.lvlUpCost = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("score_multiplier", () => { dmReader.model.scoreMultiplier = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_1_type", () => { dmReader.model.skill1Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_1_value", () => { dmReader.model.skill1Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_2_type", () => { dmReader.model.skill2Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_2_value", () => { dmReader.model.skill2Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_3_type", () => { dmReader.model.skill3Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_3_value", () => { dmReader.model.skill3Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_4_type", () => { dmReader.model.skill4Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_4_value", () => { dmReader.model.skill4Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_5_type", () => { dmReader.model.skill5Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_5_value", () => { dmReader.model.skill5Value = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleCharacter(string id, out CharacterDataModel m)
    {
        return GetSingle(CHARACTER_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CHARACTER_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllCharacter(out List<CharacterDataModel> data)
    {
        return GetList<CharacterDataModel>(CHARACTER_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CHARACTER_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitCharacterDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(CharacterDataModel), CHARACTER_GENERATED_READER);
    }

    /// <summary>
    /// Growth rows keep curve as text; the creature and mount growth readers map the same five
    /// columns.
    /// </summary>
    private static void CreateCharacterGrowthReader(DataModelReader<CharacterGrowthDataModel> dmReader)
    {
        dmReader.AddItem("cost", () => { dmReader.model.cost = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("curve", () => { dmReader.model.curve = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("quantity", () => { dmReader.model.quantity = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleCharacterGrowth(string id, out CharacterGrowthDataModel m)
    {
        return GetSingle(CHARACTER_GROWTH_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CHARACTER_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllCharacterGrowth(out List<CharacterGrowthDataModel> data)
    {
        return GetList<CharacterGrowthDataModel>(CHARACTER_GROWTH_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CHARACTER_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitCharacterGrowthDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(CharacterGrowthDataModel), CHARACTER_GROWTH_GENERATED_READER);
    }

    /// <summary>
    /// Only an id and a skill type are mapped per row.
    /// </summary>
    private static void CreateCharacterSkillsReader(DataModelReader<CharacterSkillsDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("skill_type", () => { dmReader.model.skillType = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleCharacterSkills(string id, out CharacterSkillsDataModel m)
    {
        return GetSingle(CHARACTER_SKILLS_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CHARACTER_SKILLS_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllCharacterSkills(out List<CharacterSkillsDataModel> data)
    {
        return GetList<CharacterSkillsDataModel>(CHARACTER_SKILLS_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CHARACTER_SKILLS_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitCharacterSkillsDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(CharacterSkillsDataModel), CHARACTER_SKILLS_GENERATED_READER);
    }

    /// <summary>
    /// Maps config rows to ConfigDataModel objects, independent of the fixed key switch in Connect.
    /// </summary>
    private static void CreateConfigReader(DataModelReader<ConfigDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key", () => { dmReader.model.key = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("value", () => { dmReader.model.value = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleConfig(string id, out ConfigDataModel m)
    {
        return GetSingle(CONFIG_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CONFIG_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllConfig(out List<ConfigDataModel> data)
    {
        return GetList<ConfigDataModel>(CONFIG_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CONFIG_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitConfigDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(ConfigDataModel), CONFIG_GENERATED_READER);
    }

    /// <summary>
    /// Maps constant rows to one model each, whereas CacheConstants folds the same table into a
    /// single ConstantsDataModel through CONSTANTS_SELECT_SQL.
    /// </summary>
    private static void CreateConstantReader(DataModelReader<ConstantDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key", () => { dmReader.model.key = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("value", () => { dmReader.model.value = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleConstant(string id, out ConstantDataModel m)
    {
        return GetSingle(CONSTANT_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CONSTANT_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllConstant(out List<ConstantDataModel> data)
    {
        return GetList<ConstantDataModel>(CONSTANT_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CONSTANT_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitConstantDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(ConstantDataModel), CONSTANT_GENERATED_READER);
    }

    /// <summary>
    /// Creature rows include two floats: flying_coin_bonus and score_multiplier use
    /// ReadOneValue&lt;float&gt;, so changing either model field's type also requires changing its
    /// line here.
    /// </summary>
    private static void CreateCreatureReader(DataModelReader<CreatureDataModel> dmReader)
    {
        dmReader.AddItem("ability_id", () =>{ dmReader.model.abilityId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("ability_points", () =>{ dmReader.model.abilityPoints = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("ability_value", () =>{ dmReader.model.abilityValue = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("base_type", () => { dmReader.model.baseType = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("display_order", () =>{ dmReader.model.displayOrder = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("faction", () =>{ dmReader.model.faction = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("flying_coin_bonus", () =>{ dmReader.model.flyingCoinBonus = dmReader.ReadOneValue<float>();});
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("initial_ability_points", () =>{ dmReader.model.initialAbilityPoints = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_rarity", () => { dmReader.model.keyRarity = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("score_multiplier", () =>{ dmReader.model.scoreMultiplier = dmReader.ReadOneValue<float>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleCreature(string id, out CreatureDataModel m)
    {
        return GetSingle(CREATURE_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CREATURE_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllCreature(out List<CreatureDataModel> data)
    {
        return GetList<CreatureDataModel>(CREATURE_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CREATURE_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitCreatureDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(CreatureDataModel), CREATURE_GENERATED_READER);
    }

    private static void CreateCreatureGrowthReader(DataModelReader<CreatureGrowthDataModel> dmReader)
    {
        dmReader.AddItem("cost", () => { dmReader.model.cost = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("curve", () => { dmReader.model.curve = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("quantity", () => { dmReader.model.quantity = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleCreatureGrowth(string id, out CreatureGrowthDataModel m)
    {
        return GetSingle(CREATURE_GROWTH_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, CREATURE_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllCreatureGrowth(out List<CreatureGrowthDataModel> data)
    {
        return GetList<CreatureGrowthDataModel>(CREATURE_GROWTH_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, CREATURE_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitCreatureGrowthDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(CreatureGrowthDataModel), CREATURE_GROWTH_GENERATED_READER);
    }

    /// <summary>
    /// Gacha rows keep opened_at, close_at and the sr_bonus times as unparsed text, while flags
    /// such as is_loop, is_retry and is_count_down are read as integers.
    /// </summary>
    private static void CreateGachaReader(DataModelReader<GachaDataModel> dmReader)
    {
        dmReader.AddItem("banner_id", () => { dmReader.model.bannerId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("close_at", () => { dmReader.model.closeAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("display_order", () =>{ dmReader.model.displayOrder = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("event_id", () => { dmReader.model.eventId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("is_count_down", () =>{ dmReader.model.isCountDown = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("is_loop", () =>{ dmReader.model.isLoop = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("is_retry", () =>{ dmReader.model.isRetry = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("item_id", () => { dmReader.model.itemId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_info", () => { dmReader.model.keyInfo = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("max_draw_num", () =>{ dmReader.model.maxDrawNum = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("num1", () =>{ dmReader.model.num1 = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("num2", () =>{ dmReader.model.num2 = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("opened_at", () => { dmReader.model.openedAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("payment_type", () =>{ dmReader.model.paymentType = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("price1", () =>{ dmReader.model.price1 = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("price2", () =>{ dmReader.model.price2 = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("show_card_rule", () => { dmReader.model.showCardRule = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("sr_bonus_banner_id", () =>{ dmReader.model.srBonusBannerId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("sr_bonus_character_ids", () =>{ dmReader.model.srBonusCharacterIds = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("sr_bonus_closed_at", () => { dmReader.model.srBonusClosedAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("sr_bonus_opened_at", () => { dmReader.model.srBonusOpenedAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("step_up_id", () =>{ dmReader.model.stepUpId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("step_up_num", () =>{ dmReader.model.stepUpNum = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("type", () =>{ dmReader.model.type = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("unlocked_aft_mission_id", () =>{ dmReader.model.unlockedAftMissionId = dmReader.ReadOneValue<int>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleGacha(string id, out GachaDataModel m)
    {
        return GetSingle(GACHA_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, GACHA_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllGacha(out List<GachaDataModel> data)
    {
        return GetList<GachaDataModel>(GACHA_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, GACHA_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitGachaDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(GachaDataModel), GACHA_GENERATED_READER);
    }

    /// <summary>
    /// No id column is mapped for gacha_extra, so it has no single-row lookup and its GetAll has no
    /// ORDER BY.
    /// </summary>
    private static void CreateGachaExtraReader(DataModelReader<GachaExtraDataModel> dmReader)
    {
        dmReader.AddItem("gacha_id", () =>{ dmReader.model.gachaId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("gift_id", () => { dmReader.model.giftId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("num", () =>{ dmReader.model.num = dmReader.ReadOneValue<int>();});
    }

    public AccessBase.Error GetAllGachaExtra(out List<GachaExtraDataModel> data)
    {
        // The appended space leaves the query unchanged, so rows come back in SQLite's default
        // order.
        return GetList<GachaExtraDataModel>(GACHA_EXTRA_GENERATED_READER.sqlRequest + " ", out data, GACHA_EXTRA_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitGachaExtraDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(GachaExtraDataModel), GACHA_EXTRA_GENERATED_READER);
    }

    /// <summary>
    /// Gift rows: type, object_id and quantity, all read as integers.
    /// </summary>
    private static void CreateGiftReader(DataModelReader<GiftDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("object_id", () =>{ dmReader.model.objectId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("quantity", () =>{ dmReader.model.quantity = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("type", () =>{ dmReader.model.type = dmReader.ReadOneValue<int>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleGift(string id, out GiftDataModel m)
    {
        return GetSingle(GIFT_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, GIFT_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllGift(out List<GiftDataModel> data)
    {
        return GetList<GiftDataModel>(GIFT_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, GIFT_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitGiftDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(GiftDataModel), GIFT_GENERATED_READER);
    }

    /// <summary>
    /// Help rows: an id with name and description keys only.
    /// </summary>
    private static void CreateHelpReader(DataModelReader<HelpDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleHelp(string id, out HelpDataModel m)
    {
        return GetSingle(HELP_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, HELP_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllHelp(out List<HelpDataModel> data)
    {
        return GetList<HelpDataModel>(HELP_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, HELP_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitHelpDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(HelpDataModel), HELP_GENERATED_READER);
    }

    /// <summary>
    /// Item rows add sprite_name text next to the name and description keys.
    /// </summary>
    private static void CreateItemReader(DataModelReader<ItemDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("sprite_name", () => { dmReader.model.spriteName = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleItem(string id, out ItemDataModel m)
    {
        return GetSingle(ITEM_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, ITEM_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllItem(out List<ItemDataModel> data)
    {
        return GetList<ItemDataModel>(ITEM_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, ITEM_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitItemDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(ItemDataModel), ITEM_GENERATED_READER);
    }

    /// <summary>
    /// Map rows: asset bundle and event ids as integers plus name and description keys.
    /// </summary>
    private static void CreateMapReader(DataModelReader<MapDataModel> dmReader)
    {
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("event_id", () => { dmReader.model.eventId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMap(string id, out MapDataModel m)
    {
        return GetSingle(MAP_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MAP_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMap(out List<MapDataModel> data)
    {
        return GetList<MapDataModel>(MAP_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MAP_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMapDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MapDataModel), MAP_GENERATED_READER);
    }

    /// <summary>
    /// Mission rows keep the three star condition/value pairs as text; the remaining non-key
    /// columns are read as integers.
    /// </summary>
    private static void CreateMissionReader(DataModelReader<MissionDataModel> dmReader)
    {
        dmReader.AddItem("area_id", () => { dmReader.model.areaId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("boss_id", () => { dmReader.model.bossId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("level_design_id", () =>{ dmReader.model.levelDesignId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("max_coin", () =>{ dmReader.model.maxCoin = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("mission_end_point", () =>{ dmReader.model.missionEndPoint = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("mission_image_id", () =>{ dmReader.model.missionImageId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("mission_start_point", () =>{ dmReader.model.missionStartPoint = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("reward_id", () =>{ dmReader.model.rewardId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("speed_lvl", () =>{ dmReader.model.speedLvl = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("star1_condition", () => { dmReader.model.star1Condition = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("star1_value", () => { dmReader.model.star1Value = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("star2_condition", () => { dmReader.model.star2Condition = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("star2_value", () => { dmReader.model.star2Value = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("star3_condition", () => { dmReader.model.star3Condition = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("star3_value", () => { dmReader.model.star3Value = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMission(string id, out MissionDataModel m)
    {
        return GetSingle(MISSION_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MISSION_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMission(out List<MissionDataModel> data)
    {
        return GetList<MissionDataModel>(MISSION_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MISSION_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMissionDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MissionDataModel), MISSION_GENERATED_READER);
    }

    /// <summary>
    /// Popup text rows carry mission_id and the start and end distances as integers.
    /// </summary>
    private static void CreateMissionPopupTextReader(DataModelReader<MissionPopupTextDataModel> dmReader)
    {
        dmReader.AddItem("end_distance", () => { dmReader.model.endDistance = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("mission_id", () => { dmReader.model.missionId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("start_distance", () => { dmReader.model.startDistance = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMissionPopupText(string id, out MissionPopupTextDataModel m)
    {
        return GetSingle(MISSION_POPUP_TEXT_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MISSION_POPUP_TEXT_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMissionPopupText(out List<MissionPopupTextDataModel> data)
    {
        return GetList<MissionPopupTextDataModel>(MISSION_POPUP_TEXT_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MISSION_POPUP_TEXT_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMissionPopupTextDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MissionPopupTextDataModel), MISSION_POPUP_TEXT_GENERATED_READER);
    }

    /// <summary>
    /// Mount rows mirror the character reader column for column, with lvl_up_mount_id in place of
    /// lvl_up_chara_id.
    /// </summary>
    private static void CreateMountReader(DataModelReader<MountDataModel> dmReader)
    {
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("base_type", () => { dmReader.model.baseType = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("lvl_up_cost", () => { dmReader.model.lvlUpCost = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("lvl_up_mount_id", () => { dmReader.model.lvlUpMountId = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("score_multiplier", () => { dmReader.model.scoreMultiplier = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_1_type", () => { dmReader.model.skill1Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_1_value", () => { dmReader.model.skill1Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_2_type", () => { dmReader.model.skill2Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_2_value", () => { dmReader.model.skill2Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_3_type", () => { dmReader.model.skill3Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_3_value", () => { dmReader.model.skill3Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_4_type", () => { dmReader.model.skill4Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_4_value", () => { dmReader.model.skill4Value = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_5_type", () => { dmReader.model.skill5Type = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("skill_5_value", () => { dmReader.model.skill5Value = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMount(string id, out MountDataModel m)
    {
        return GetSingle(MOUNT_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MOUNT_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMount(out List<MountDataModel> data)
    {
        return GetList<MountDataModel>(MOUNT_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MOUNT_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMountDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MountDataModel), MOUNT_GENERATED_READER);
    }

    /// <summary>
    /// Same five columns as the character and creature growth readers.
    /// </summary>
    private static void CreateMountGrowthReader(DataModelReader<MountGrowthDataModel> dmReader)
    {
        dmReader.AddItem("cost", () => { dmReader.model.cost = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("curve", () => { dmReader.model.curve = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("level", () => { dmReader.model.level = dmReader.ReadOneValue<int>(); });
        dmReader.AddItem("quantity", () => { dmReader.model.quantity = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMountGrowth(string id, out MountGrowthDataModel m)
    {
        return GetSingle(MOUNT_GROWTH_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MOUNT_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMountGrowth(out List<MountGrowthDataModel> data)
    {
        return GetList<MountGrowthDataModel>(MOUNT_GROWTH_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MOUNT_GROWTH_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMountGrowthDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MountGrowthDataModel), MOUNT_GROWTH_GENERATED_READER);
    }

    /// <summary>
    /// Same two columns as the character skills reader.
    /// </summary>
    private static void CreateMountSkillsReader(DataModelReader<MountSkillsDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("skill_type", () => { dmReader.model.skillType = dmReader.ReadOneValue<int>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleMountSkills(string id, out MountSkillsDataModel m)
    {
        return GetSingle(MOUNT_SKILLS_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, MOUNT_SKILLS_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllMountSkills(out List<MountSkillsDataModel> data)
    {
        return GetList<MountSkillsDataModel>(MOUNT_SKILLS_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, MOUNT_SKILLS_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitMountSkillsDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(MountSkillsDataModel), MOUNT_SKILLS_GENERATED_READER);
    }

    /// <summary>
    /// Reward rows read asset_bundle_id as text, while the boss, character, creature, map and mount
    /// readers read that column as an integer.
    /// </summary>
    private static void CreateRewardReader(DataModelReader<RewardDataModel> dmReader)
    {
        dmReader.AddItem("asset_bundle_id", () => { dmReader.model.assetBundleId = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("available_after", () =>{ dmReader.model.availableAfter = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("equivalent_value", () =>{ dmReader.model.equivalentValue = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("expiration", () =>{ dmReader.model.expiration = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("object_id", () =>{ dmReader.model.objectId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("object_type", () =>{ dmReader.model.objectType = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("reward_type", () =>{ dmReader.model.rewardType = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("threshold", () =>{ dmReader.model.threshold = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("value", () => { dmReader.model.value = dmReader.ReadOneValue<string>(); });
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleReward(string id, out RewardDataModel m)
    {
        return GetSingle(REWARD_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, REWARD_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllReward(out List<RewardDataModel> data)
    {
        return GetList<RewardDataModel>(REWARD_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, REWARD_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitRewardDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(RewardDataModel), REWARD_GENERATED_READER);
    }

    /// <summary>
    /// Shop rows keep opened_at and closed_at as unparsed text, like the gacha reader.
    /// </summary>
    private static void CreateShopReader(DataModelReader<ShopDataModel> dmReader)
    {
        dmReader.AddItem("closed_at", () => { dmReader.model.closedAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("num", () =>{ dmReader.model.num = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("object_id", () =>{ dmReader.model.objectId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("object_type", () =>{ dmReader.model.objectType = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("opened_at", () => { dmReader.model.openedAt = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("payment_type", () =>{ dmReader.model.paymentType = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("price", () =>{ dmReader.model.price = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("unlocked_aft_mission_id", () =>{ dmReader.model.unlockedAftMissionId = dmReader.ReadOneValue<int>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleShop(string id, out ShopDataModel m)
    {
        return GetSingle(SHOP_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, SHOP_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllShop(out List<ShopDataModel> data)
    {
        return GetList<ShopDataModel>(SHOP_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, SHOP_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitShopDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(ShopDataModel), SHOP_GENERATED_READER);
    }

    /// <summary>
    /// Bundle rows hold shop_id plus the bundled id and count, all integers.
    /// </summary>
    private static void CreateShopBundleReader(DataModelReader<ShopBundleDataModel> dmReader)
    {
        dmReader.AddItem("bundled_id", () =>{ dmReader.model.bundledId = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("bundled_num", () =>{ dmReader.model.bundledNum = dmReader.ReadOneValue<int>();});
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("shop_id", () =>{ dmReader.model.shopId = dmReader.ReadOneValue<int>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleShopBundle(string id, out ShopBundleDataModel m)
    {
        return GetSingle(SHOP_BUNDLE_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, SHOP_BUNDLE_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllShopBundle(out List<ShopBundleDataModel> data)
    {
        return GetList<ShopBundleDataModel>(SHOP_BUNDLE_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, SHOP_BUNDLE_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitShopBundleDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(ShopBundleDataModel), SHOP_BUNDLE_GENERATED_READER);
    }

    /// <summary>
    /// probability is read as an integer.
    /// </summary>
    private static void CreateTipsReader(DataModelReader<TipsDataModel> dmReader)
    {
        dmReader.AddItem("id", () => { dmReader.model.id = dmReader.ReadOneValue<int>().ToString(); });
        dmReader.AddItem("key_description", () => { dmReader.model.keyDescription = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("key_name", () => { dmReader.model.keyName = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("probability", () =>{ dmReader.model.probability = dmReader.ReadOneValue<int>();});
    }
    #region Local Helper Methods
    private AccessBase.Error GetSingleTips(string id, out TipsDataModel m)
    {
        return GetSingle(TIPS_GENERATED_READER.sqlRequest + " WHERE id='" + Quote(id) + "'", out m, TIPS_GENERATED_READER.MakeSqlRequest);
    }
    #endregion

    public AccessBase.Error GetAllTips(out List<TipsDataModel> data)
    {
        return GetList<TipsDataModel>(TIPS_GENERATED_READER.sqlRequest + " ORDER By id DESC", out data, TIPS_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitTipsDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(TipsDataModel), TIPS_GENERATED_READER);
    }

    /// <summary>
    /// Only the value column is mapped and no id, so these models carry only the text value;
    /// CacheTutorialData reads the same table by position to keep the keys.
    /// </summary>
    private static void CreateTutorialKeyValueReader(DataModelReader<TutorialKeyValueDataModel> dmReader)
    {
        dmReader.AddItem("value", () => { dmReader.model.Value = dmReader.ReadOneValue<string>(); });
    }

    public AccessBase.Error GetAllTutorialKeyValue(out List<TutorialKeyValueDataModel> data)
    {
        // No ORDER BY is added, so rows come back in SQLite's default order.
        return GetList<TutorialKeyValueDataModel>(TUTORIAL_KEY_VALUE_GENERATED_READER.sqlRequest + " ", out data, TUTORIAL_KEY_VALUE_GENERATED_READER.MakeSqlRequest);
    }
    private static void InitTutorialKeyValueDataModelReader()
    {
        TYPE_TO_READER.Add(typeof(TutorialKeyValueDataModel), TUTORIAL_KEY_VALUE_GENERATED_READER);
    }
    #endregion dynamically generated Code


    
    /// <summary>
    /// The key column becomes the model id, so localization ids are text keys rather than numbers;
    /// each remaining column fills one language string: en, es, jp, fr, de and it.
    /// </summary>
    private static void CreateLocalizationItemReader(DataModelReader<LocalizationItemDataModel> dmReader)
    {
        dmReader.AddItem("key", () => { dmReader.model.id = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("en", () => { dmReader.model.englishString = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("es", () => { dmReader.model.spanishString = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("jp", () => { dmReader.model.japaneseString = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("fr", () => { dmReader.model.frenchString = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("de", () => { dmReader.model.germanString = dmReader.ReadOneValue<string>(); });
        dmReader.AddItem("it", () => { dmReader.model.italianString = dmReader.ReadOneValue<string>(); });
    }
    /// <summary>
    /// Concatenates the rows from every reader in readerList into one list. A table that fails to
    /// load is logged and skipped, so the method always returns null and may hand back a partial or
    /// empty list.
    /// </summary>
    public AccessBase.Error GetAllLocalizationItems(out List<LocalizationItemDataModel> localizationItems)
    {
        List<DataModelReader<LocalizationItemDataModel>> readerList = new List<DataModelReader<LocalizationItemDataModel>>();
        //Add any table to load additional translations
        readerList.Add(LOCALIZATION_UI_SELECT_SQL);

        localizationItems = new List<LocalizationItemDataModel>();
        foreach (DataModelReader<LocalizationItemDataModel> dmReader in readerList)
        {
            List<LocalizationItemDataModel> uiItems;
            // Runs the reader's SQL with no clause. An error on one table does not stop the tables
            // after it.
            AccessBase.Error e = GetList(dmReader.sqlRequest, out uiItems, dmReader.MakeSqlRequest);
            if (e != null)
            {
                Log.Error("Localization Error on DB Connect: (" + e.code + ") " + e.description);
                continue;
            }
            localizationItems.AddRange(uiItems);
        }
        // Null is returned even when every table failed; a failure shows only in the log and in a
        // shorter list.
        return null;
    }

    /// <summary>
    /// Turns the whole tutorial table into one dictionary. Like ReadConstantsDataModel, it handles
    /// a row before advancing, so the cursor must already be on the first row when it is called.
    /// </summary>
    private Dictionary<string, string> ReadTutorialKeyValueDataModel(SqliteDataReader reader)
    {
        Dictionary<string, string> tutorialKeyValueDM = new Dictionary<string, string>();
        do{
            // A repeated key makes Dictionary.Add throw ArgumentException, which fails the whole
            // read and leaves the cached tutorial data unchanged.
            tutorialKeyValueDM.Add( reader.GetString(0),  reader.GetString(1));
        } while (reader.Read());

        return tutorialKeyValueDM;
    }
}
