/*
 * Runs shop and gacha purchases and answers shop questions for other code. Static helpers sort
 * numeric object ids by million-wide ranges and look up offers in the row list that Awake loads
 * into the single instance, so they need Awake to have run. A purchase starts at
 * PurchaseRequestObjectId or PurchaseRequestGacha, which raise the input blocker, check unlock
 * state and funds, and call StartPurchase, which sets transactionInProgress and schedules
 * TransmissionError. The request then goes to BankManager or TransactionManager. Every reply lands
 * in OnPurchaseResult, which clears the flag, spinner, blocker and timeout, shows success or the
 * gacha results, and refreshes the premium balance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalor;
using Convert = System.Convert;


public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Shown by StartPurchase and hidden again by OnPurchaseResult and TransmissionError.
    /// </summary>
    [SerializeField] private GameObject loadingSpinner;
    /// <summary>
    /// Replaced in Awake by the rows from DMAccessManager.GetAll. Every lookup below scans it in
    /// order and takes the first row whose objectId matches.
    /// </summary>
    [SerializeField] private List<ShopDataModel> shopDataList = null;

    /// <summary>
    /// Raised by UpdateBalance with the premium balance, only when the balance request returns no
    /// error.
    /// </summary>
    public static System.Action<int> PremiumBalanceUpdateAction;
    /// <summary>
    /// Receives lastTransactionObjectId after a successful shop purchase, and again when a gacha
    /// result dialog is viewed, closed or added, where the id is the empty string.
    /// </summary>
    public static System.Action<string> PurchaseRequestSuccessAction;
    /// <summary>
    /// Receives the pet id shown by GachaResultsUI when the player adds the drawn pet.
    /// </summary>
    public static System.Action<string> AddResultGachaPetAction;
    /// <summary>
    /// Receives the pet id shown by GachaResultsUI when the player closes the results dialog.
    /// </summary>
    public static System.Action<string> CloseResultGachaPetAction;

    /// <summary>
    /// Guards against a second purchase starting while one is in flight. StartPurchase sets it;
    /// OnPurchaseResult, CancelPurchase and OnPurchaseRequestCancel clear it.
    /// </summary>
    [SerializeField] private bool transactionInProgress = false;
    /// <summary>
    /// Set to the shop object id before a shop purchase, and to the empty string for a gacha draw.
    /// OnPurchaseResult uses that difference to choose between the success popup and the gacha
    /// result flow.
    /// </summary>
    private string lastTransactionObjectId;
    private TransactionManager transactionManager;

    /// <summary>
    /// Raised by both public purchase entry points before any check runs. Lowered by purchase
    /// results, cancels and the popup dismiss and close callbacks.
    /// </summary>
    [SerializeField] private GameObject inputBlocker;
    
    [SerializeField] private GameObject gachaResultsDialog;
    [SerializeField] private GameObject gachaResultsCloseButton;
    
    /// <summary>
    /// When an insufficient-funds popup is dismissed, this machine switches to the matching shop
    /// state below.
    /// </summary>
    [SerializeField] private GobStateMachine shopStateMachine;
    [SerializeField] private GameObject currencyShopState;
    [SerializeField] private GameObject premiumShopState;
    [SerializeField] private GameObject energyShopState;
    
    /// <summary>
    /// Compared with an int object type in IsEnergyByObjectType, so only an exact 9 matches.
    /// </summary>
    public static float SHOPID_ENERGY = 9;

    /// <summary>
    /// Last premium balance reported to UpdateBalance. AttemptPetPurchase uses it for gacha draws
    /// not paid in gold, so those read as unaffordable until the first balance reply arrives.
    /// </summary>
    private int lastBalance = 0;
    
    /// <summary>
    /// Localization keys passed to LocalizationManager.Get for the popups below.
    /// </summary>
    private string NOTIFICATION_NO_CURRENCY_TITLE = "ui_insufficient_coins_title";
    private string NOTIFICATION_NO_CURRENCY_MESSAGE = "ui_insufficient_coins_text";
    private string NOTIFICATION_NO_PREMIUM_TITLE = "ui_insufficient_diamonds_title";
    private string NOTIFICATION_NO_PREMIUM_MESSAGE = "ui_insufficient_diamonds_text";

    private string NOTIFICATION_PURCHASE_ERROR_TITLE = "ui_transmission_error_title";
    private string NOTIFICATION_PURCHASE_ERROR_MESSAGE = "ui_transmission_error_text";

    private string NOTIFICATION_PURCHASE_SUCCESS_TITLE = "ui_purchase_successful";
    private string NOTIFICATION_PURCHASE_SUCCESS_MESSAGE = "ui_purchase_successful_desc";
    
    private string NOTIFICATION_NO_ENERGY_TITLE = "ui_insufficient_energy_title";
    private string NOTIFICATION_NO_ENERGY_MESSAGE = "ui_insufficient_energy_text";

    /// <summary>
    /// Set by Awake, so the component that woke last is the one all static helpers use.
    /// </summary>
    public static ShopManager instance { get; private set; }

    private void Awake()
    {
        // Assigned first because the following lines, and every static helper, reach the component
        // through instance.
        instance = this;

        transactionInProgress = false;

        shopDataList = new List<ShopDataModel>();

        transactionManager = new TransactionManager();

        if(instance.inputBlocker)
        {
            instance.inputBlocker.SetActive(false);
        }

        if(instance.gachaResultsDialog)
        {
            instance.gachaResultsDialog.SetActive(false);
        }
        
        // Fills shopDataList with the data rows and replaces the empty list made just above.
        Singleton<DMAccessManager>.instance.GetAll(out shopDataList);

        // Requests the premium balance at startup so that lastBalance and listeners of
        // PremiumBalanceUpdateAction get a value.
        UpdateBalance(false);
    }
    
    /// <summary>
    /// Lowers the input blocker. Each dismiss handler below ends by calling it.
    /// </summary>
    private void OnDismissResultPopupDialog()
    {
        if(instance.inputBlocker)
        {
            instance.inputBlocker.SetActive(false);
        }
    }
    
    /// <summary>
    /// Dismiss handler of the insufficient-coins popup: opens the currency shop state, then
    /// releases input.
    /// </summary>
    private void OnDismissStandardCurrencyDialog()
    {   
        if (shopStateMachine != null)
        {
            shopStateMachine.ChangeState(currencyShopState);
        }
        
        OnDismissResultPopupDialog();
    }
        
    /// <summary>
    /// Dismiss handler of the insufficient-premium popup: opens the premium shop state, then
    /// releases input.
    /// </summary>
    private void OnDismissPremiumCurrencyDialog()
    {
        if (shopStateMachine != null)
        {
            shopStateMachine.ChangeState(premiumShopState);
        }
        OnDismissResultPopupDialog();
    }

    /// <summary>
    /// Shows the insufficient-energy popup. Dismissing it opens the energy shop state, and closing
    /// it only lowers the blocker. This method does not raise the blocker.
    /// </summary>
    public void ShowNotEnoughEnergyDialog()
    {
        PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_ENERGY_TITLE),
            Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_ENERGY_MESSAGE),
            "CurrencyEnergy",
            OnDismissEnergyDialog, OnClosePopupDialog));
    }

    private void OnDismissEnergyDialog()
    {
        if (shopStateMachine != null)
        {
            shopStateMachine.ChangeState(energyShopState);
        }

        OnDismissResultPopupDialog();
    }

    /// <summary>
    /// Close callback for the insufficient-funds popups. It only releases input and leaves the shop
    /// state as it is.
    /// </summary>
    private void OnClosePopupDialog()
    {
        if(instance.inputBlocker)
        {
            instance.inputBlocker.SetActive(false);
        }
    }

    /// <summary>
    /// Converts objectId to an int and returns the id of the first row with that objectId, or
    /// String.Empty when none matches. Callers compare the result with String.Empty. A non-numeric
    /// objectId makes Convert.ToInt32 throw FormatException.
    /// </summary>
    private string GetShopId(string objectId)
    {
        string shopId = string.Empty;

        for(int i = 0; i < instance.shopDataList.Count; i++)
        {
            if(instance.shopDataList[i].objectId == Convert.ToInt32(objectId))
            {
                shopId = instance.shopDataList[i].id;
                break;
            }
        }

        return shopId;
    }

    /// <summary>
    /// Each Is* range check returns false on null or empty input, then parses the id and tests an
    /// inclusive range. For example, "1000000" through "1999999" are characters. Non-numeric text
    /// throws FormatException, and values beyond int throw OverflowException.
    /// </summary>
    public static bool IsCharacter(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 1000000;
        int lastId = 1999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }
    
    /// <summary>
    /// Mount ids are 3000000 to 3999999, so "3000042" is a mount.
    /// </summary>
    public static bool IsMount(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 3000000;
        int lastId = 3999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }

    /// <summary>
    /// Pet ids are 2000000 to 2999999, so "2000123" is a pet.
    /// </summary>
    public static bool IsPet(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 2000000;
        int lastId = 2999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }

    /// <summary>
    /// Item ids are 4000000 to 4999999.
    /// </summary>
    public static bool IsItem(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 4000000;
        int lastId = 4999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }
    
    /// <summary>
    /// Energy ids are 8000000 to 8999999.
    /// </summary>
    public static bool IsEnergyByObjectId(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 8000000;
        int lastId = 8999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }
    
    /// <summary>
    /// The int is promoted to float for the comparison, so only objectType 9 returns true.
    /// </summary>
    public static bool IsEnergyByObjectType(int objectType)
    {
        return objectType == SHOPID_ENERGY;
    }
        
    /// <summary>
    /// Currency ids span 7000000 to 7999999 and include the diamond sub-range below.
    /// </summary>
    public static bool IsCurrency(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 7000000;
        int lastId = 7999999;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;
    }
    
    /// <summary>
    /// Ids from 7000200 to 7000299 are inside the currency range, so they also pass IsCurrency.
    /// OnPurchaseResult therefore tests IsDiamond first to pick the diamond icon.
    /// </summary>
    public static bool IsDiamond(string objectId)
    {
        if(String.IsNullOrEmpty(objectId))
        {
            return false;
        }

        int firstId = 7000200;
        int lastId = 7000299;
        
        int naturalObjectId = Convert.ToInt32(objectId);
        return naturalObjectId >= firstId && naturalObjectId <= lastId;   
    }
    
    /// <summary>
    /// Reads baseType from the mount or creature record. It returns 100 when the id is neither a
    /// mount nor a pet, or when no record is found.
    /// </summary>
    public static int GetBaseType(string objectId)
    {
        if(IsMount(objectId))
        {
            MountDataModel mount = Singleton<DMAccessManager>.instance.GetSingle<MountDataModel>(objectId);
            if (mount != null)
            {
                return mount.baseType;
            }
        }
        else if(IsPet(objectId))
        {
            CreatureDataModel pet = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(objectId);
            if (pet != null)
            {
                return pet.baseType;
            }
        }

        return 100;
    }

    /// <summary>
    /// Reads level from the mount or creature record, falling back to 1 in the same cases where
    /// GetBaseType falls back to 100.
    /// </summary>
    public static int GetLevel(string objectId)
    {
        if(IsMount(objectId))
        {
            MountDataModel mount = Singleton<DMAccessManager>.instance.GetSingle<MountDataModel>(objectId);
            if (mount != null)
            {
                return mount.level;
            }
        }
        else if(IsPet(objectId))
        {
            CreatureDataModel pet = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(objectId);
            if (pet != null)
            {
                return pet.level;
            }
        }
        
        return 1;
    }

    /// <summary>
    /// True only when the reached mission's id is at least the gacha's unlock mission. Unlike the
    /// shop version, it returns false when no mission has been reached (id 0 or less) or when
    /// either record is missing. For example, reached mission 12 against a threshold of 15 gives
    /// false.
    /// </summary>
    public static bool IsUnlockedAfterMissionReachedGacha(string gachaId)
    {
        GachaDataModel gachaModel = Singleton<DMAccessManager>.instance.GetSingle<GachaDataModel>(gachaId.ToString());
        if (gachaModel != null)
        {
            int reachedMissionId = Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId;

            if (reachedMissionId > 0)
            {
                MissionDataModel curMissionDataModel = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(reachedMissionId);
                if (curMissionDataModel != null)
                {
                    // Int32.Parse throws when the mission record's id is not numeric.
                    return Int32.Parse(curMissionDataModel.id) >= gachaModel.unlockedAftMissionId;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Maps the object id to a shop id through the loaded rows, then reads unlockedAftMissionId
    /// from that ShopDataModel. It returns 0 when no row or record exists, or, after logging, when
    /// there is no instance.
    /// </summary>
    public static int GetMissionReachedUnlock(string objectId)
    {
        if (instance != null)
        {
            string shopID = instance.GetShopId(objectId);

            if(shopID != String.Empty)
            {
                ShopDataModel shopData = Singleton<DMAccessManager>.instance.GetSingle<ShopDataModel>(shopID);
                if (shopData != null)
                {
                    return shopData.unlockedAftMissionId;
                }
            }
        }
        else
        {
            Log.Error("ShopManager.GetMissionReachedUnlock: ShopManager instance is null!");
        }
        return 0;
    }

    /// <summary>
    /// Returns the gacha's unlock mission id, or 0 when the gacha record is missing.
    /// </summary>
    public static int GetMissionReachedUnlockGacha(string gachaId)
    {
        GachaDataModel gachaModel = Singleton<DMAccessManager>.instance.GetSingle<GachaDataModel>(gachaId.ToString());
        if (gachaModel != null)
        {
            return gachaModel.unlockedAftMissionId;
        }

        return 0;
    }

    /// <summary>
    /// Defaults to true when the object has no shop row or record, and also when the reached
    /// mission's record is missing. With no mission reached (id 0 or less), the offer is unlocked
    /// only if its threshold is 0. Otherwise, reached mission 20 against a threshold of 15 gives
    /// true.
    /// </summary>
    public static bool IsUnlockedAfterMissionReached(string objectId)
    {
        string shopID = instance.GetShopId(objectId);

        if(shopID != String.Empty)
        {
            ShopDataModel shopData = Singleton<DMAccessManager>.instance.GetSingle<ShopDataModel>(shopID);
            if (shopData != null)
            {
                int reachedMissionId = Singleton<UserProfileManager>.instance.UserProfile.ReachedMissionId;

                if (reachedMissionId > 0)
                {
                    MissionDataModel curMissionDataModel = Singleton<DMAccessManager>.instance.GetSingle<MissionDataModel>(reachedMissionId);
                    if (curMissionDataModel != null)
                    {
                        return Int32.Parse(curMissionDataModel.id) >= shopData.unlockedAftMissionId;
                    }
                }
                else
                {
                    return shopData.unlockedAftMissionId == 0;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Mounts are matched against the profile's id array, pets by each entry's Id, and items by a
    /// positive count. Ids in any other range, such as currency or energy, return false.
    /// </summary>
    public static bool HasInventory(string objectId)
    {
        if(IsMount(objectId))
        {
            for (int i = 0; i < Singleton<UserProfileManager>.instance.UserProfile.Mounts.Length; i++)
            {
                if(objectId == Singleton<UserProfileManager>.instance.UserProfile.Mounts[i])
                {
                    return true;
                }
            }
        }
        else if(IsPet(objectId))
        {
            for (int i = 0; i < Singleton<UserProfileManager>.instance.UserProfile.Pets.Length; i++)
            {
                if(objectId == Singleton<UserProfileManager>.instance.UserProfile.Pets[i].Id)
                {
                    return true;
                }
            }
        }
        else if(IsItem(objectId))
        {
            int count = GetNumItems(objectId);

            if(count > 0)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Returns the stored count, or 0 when the profile has no item dictionary or the key is absent.
    /// </summary>
    public static int GetNumItems(string objectId)
    {
        int? val = null;

        Dictionary<string, int> items = Singleton<UserProfileManager>.instance.UserProfile.Items;
        if(items != null)
        {
            if(items.ContainsKey(objectId))
            {
                val = items[objectId];
            }
        }

        return val.HasValue ? val.Value : 0;
    }
    
    /// <summary>
    /// Returns price1 of the gacha record. No null check is made before reading it.
    /// </summary>
    public static int GetGachaPrice(string id)
    {
        var gachaModel = Singleton<DMAccessManager>.instance.GetSingle<GachaDataModel>(id.ToString());
        return gachaModel.price1;
    }
    
    /// <summary>
    /// Compares each row's numeric objectId as text with the argument. A padded string such as
    /// "007" therefore does not match 7, whereas GetShopId would match it because it parses the
    /// argument. Returns null when nothing matches or the list is null.
    /// </summary>
    public static ShopDataModel GetShopDataModel(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i];
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns the localized text for the row's keyName. When no row matches, it logs and returns
    /// null.
    /// </summary>
    public static string GetLocalizedDescription(string objectId)
    {
        string langKey = null;
        ShopDataModel model = GetShopDataModel(objectId);
        if (model != null)
        {
            langKey = Singleton<LocalizationManager>.instance.Get(model.keyName);
        }
        else
        {
            Log.Error("Couldn't get localized description for shop object: " + objectId);
        }

        return langKey;
    }

    /// <summary>
    /// True when the first matching row's paymentType is PT_REAL_MONEY. These purchases go through
    /// BankManager.PurchaseASC.
    /// </summary>
    public static bool IsPaymentHard(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i].paymentType == (int)PaymentType.PT_REAL_MONEY;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when the first matching row's paymentType is PT_GOLD_DIA. These purchases check the
    /// BankManager balance before buying.
    /// </summary>
    public static bool IsPaymentPremium(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i].paymentType == (int)PaymentType.PT_GOLD_DIA;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// This getter and the next two return 0 when no row matches, so a missing offer cannot be told
    /// apart from a real 0.
    /// </summary>
    public static int GetPrice(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i].price;
                }
            }
        }

        return 0;
    }

    public static int GetShopNum(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i].num;
                }
            }
        }

        return 0;
    }

    public static int GetShopObjectType(string objectId)
    {
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    return instance.shopDataList[i].objectType;
                }
            }
        }

        return 0;
    }

    // Get the percentage of Free in the item as whole-number text, for example: 240
    public static string GetItemFreePercentageAsString(string objectId, bool fromBank)
    {
        // Values of 0.001 or less, including negative ones, give null. Larger values are rounded
        // to a whole number, so 240.4 becomes "240".
        double fPercent = 0.0f;

        if(fromBank)
        {
            fPercent = GetBankItemFreePercentage(objectId);
        }
        else
        {
            fPercent = GetItemFreePercentage(objectId);
        }

        if (fPercent > 0.001)
        {
            return fPercent.ToString("0");
        }

        // Free on this item isn't better than any other item
        return null; 
    }

    /// <summary>
    /// Among bank items that also have a shop row, the one with the lowest originPrice becomes the
    /// reference, and the target's own originPrice and price are recorded. Result = refOrigin /
    /// refPrice * (targetPrice / targetOrigin) - 1, as a percentage. For example, a reference with
    /// origin 2 and price 100 and a target with origin 10 and price 600 give 2/100*60-1 = 0.2, so
    /// 20. If the target is absent, the result is 0.
    /// </summary>
    public static double GetBankItemFreePercentage(string objectId)
    {
        if (!string.IsNullOrEmpty(objectId))
        {
            List<ItemData> itemDatas = Singleton<BankManager>.instance.GetAllASCItems();
            if (itemDatas != null)
            {
                // Only the argument goes through FixSKU. Item ids are compared as the bank returns
                // them.
                string fixObjId = BankManager.FixSKU(objectId);
                double minItemRealPrice = 0.0f;
                double wholeRealPrice = Double.MaxValue;
                double wholePrice = 0.0f;
                double itemPrice = 0.0f;
                    
                for (int i = 0; i < itemDatas.Count; i++)
                {
                    string itemId = itemDatas[i].itemId;

                    if (GetShopDataModel(itemId) != null)
                    {
                        // The strict comparison keeps the first item when two items tie for the
                        // lowest originPrice.
                        if (wholeRealPrice > itemDatas[i].originPrice)
                        {
                            wholeRealPrice = itemDatas[i].originPrice;
                            minItemRealPrice = itemDatas[i].price;
                        }

                        if (fixObjId == itemDatas[i].itemId)
                        {
                            itemPrice = itemDatas[i].originPrice;
                            wholePrice = itemDatas[i].price;
                        }
                    }
                }

                double fPercent = 0.0f;
                if (wholePrice > 0.0f && wholeRealPrice > 0.0f)
                {
                    fPercent = wholeRealPrice / minItemRealPrice * (wholePrice / itemPrice) - 1.0f;
                }

                // Rounds to three places and then to two, which leaves a fraction with two
                // decimals, so the value is a whole percent after the scaling below.
                fPercent = Math.Round(fPercent, 3);
                fPercent = Math.Round(fPercent, 2);

                // Percentage amount
                fPercent *= 100.0f;

                return fPercent;
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// Compares offers of the same objectType as the target. The lowest-price row is the reference,
    /// and the target's num and price are recorded. Result = refPrice / refNum * (targetNum /
    /// targetPrice) - 1, times 100, with no rounding. For example, a reference with price 100 and
    /// num 1000 and a target with price 500 and num 6000 give 0.1*12-1 = 0.2, so 20. If the target
    /// is absent, itemNum stays 0 and the result is 0.
    /// </summary>
    public static double GetItemFreePercentage(string objectId)
    {
        if (!String.IsNullOrEmpty(objectId) && instance.shopDataList != null)
        {
            int shopObjType = GetShopObjectType(objectId);
            double minItemNum = 0.0f;
            double wholePrice = Double.MaxValue;
            double wholeItemNum = 0.0f;
            double itemNum = 0.0f;
            for (int i = 0; i < instance.shopDataList.Count; i++)
            {
                if (shopObjType == instance.shopDataList[i].objectType)
                {
                    // Strict comparison, so the first row wins among rows tied on the lowest
                    // price.
                    if (wholePrice > instance.shopDataList[i].price)
                    {
                        wholePrice = instance.shopDataList[i].price;
                        minItemNum = instance.shopDataList[i].num;
                    }

                    if (instance.shopDataList[i].objectId.ToString() == objectId)
                    {
                        itemNum = instance.shopDataList[i].num;
                        wholeItemNum = instance.shopDataList[i].price;
                    }
                }
            }

            double fPercent = 0.0f;
            if (wholePrice > 0.0 && itemNum > 0.0f)
            {
                fPercent = wholePrice / minItemNum * (itemNum / wholeItemNum) - 1.0f;
            }

            // Percentage amount
            fPercent *= 100.0f;
            return fPercent;
        }

        return 0.0f;
    }

    /// <summary>
    /// Checks the transaction guard and unlock state, checks gold funds for soft-currency offers,
    /// then starts the purchase on one of three paths. Hard-money offers go to
    /// BankManager.PurchaseASC. Premium offers check the bank balance first. Other offers go
    /// directly to AttemptPurchase.
    /// </summary>
    private void PurchaseRequestShopData(ShopDataModel shopData)
    {
        string objectId = "" + shopData.objectId;

        bool transactionAllowed = true;

        // A transaction already in flight, or an offer still locked, is refused without a popup.
        // CancelPurchase then releases the input blocker, unless the transaction in flight still
        // holds it.
        if(transactionInProgress || !IsUnlockedAfterMissionReached(objectId))
        {
            transactionAllowed = false;
        }
        else if(!IsPaymentHard(objectId) && !IsPaymentPremium(objectId))
        {
            // Only offers paid in neither real money nor premium are checked against the profile's
            // gold. The popup appears only when no other popup is open, but the purchase is
            // refused either way.
            int currencyCount = Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount;
            if(shopData.price > currencyCount)
            {
                if(PopupManager.PopupCount <= 0)
                {
                    PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_CURRENCY_TITLE),
                    Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_CURRENCY_MESSAGE),
                    "CurrencyGoldBar",
                    OnDismissStandardCurrencyDialog, OnClosePopupDialog));
                }

                transactionAllowed = false;
            }
        }

        if(transactionAllowed)
        {
            // Recorded before any request so that OnPurchaseResult can name the object. Its
            // non-empty value also separates this purchase from a gacha draw.
            lastTransactionObjectId = objectId;
            // Arms the five-second TransmissionError timeout that protects the gold path. The two
            // branches below cancel it at once and rely on their callbacks to clear the
            // transaction.
            StartPurchase();

            if(IsPaymentHard(objectId))
            {
                CancelInvoke("TransmissionError");
                
                Singleton<BankManager>.instance.PurchaseASC(objectId, delegate(Error error)
                {
                    if(error != null)
                    {
                        OnPurchaseResult(false, objectId);
                    }
                    else
                    {
                        OnPurchaseResult(true, objectId);
                        // Refreshes the premium balance after a hard purchase succeeds.
                        // OnPurchaseResult requests it once more.
                        UpdateBalance();
                    }
                });
            }
            else if(IsPaymentPremium(objectId))
            {
                CancelInvoke("TransmissionError");
                
                // The trailing true is passed as GetBalance's final flag, the one UpdateBalance
                // forwards as cacheOK.
                Singleton<BankManager>.instance.GetBalance(delegate(Error error, int balance) 
                {
                    if (error != null)
                    {
                        OnPurchaseResult(false, objectId);
                    }
                    else if (balance >= shopData.price)
                    {
                        // When funds are enough, buys with the transaction id "none". On the gold
                        // path just below, the id is empty.
                        AttemptPurchase(shopData, "none");
                    }
                    else
                    {
                        if(PopupManager.PopupCount <= 0)
                        {
                            PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_PREMIUM_TITLE),
                            Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_PREMIUM_MESSAGE),
                            "IconPremiumCurrency",
                            OnDismissPremiumCurrencyDialog, OnClosePopupDialog));
                        }

                        // Reports failure so the flag, spinner and blocker are released even
                        // though the popup explains the refusal.
                        OnPurchaseResult(false, objectId);
                    }
                },
                true);
            }
            else
            {
                AttemptPurchase(shopData, string.Empty);
            }
        }
        else if(!transactionInProgress)
        {
            CancelPurchase();
        }
    }

    /// <summary>
    /// Sends the purchase to TransactionManager by id range, with OnPurchaseResponse as the
    /// callback. The order matters: energy and currency ranges are tested before the
    /// item-or-premium branch, so a premium-paid currency id goes to PurchaseGold. A character id
    /// matches an empty branch, so nothing is sent and no result is reported from here.
    /// </summary>
    private void AttemptPurchase(ShopDataModel shopData, string transactionId)
    {
        string playerLastMission = Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission;
        
        string objectId = "" + shopData.objectId;
        lastTransactionObjectId = objectId;
        
        string id = objectId;
        
        if(objectId == String.Empty)
        {
            return;
        }
        
        if(IsCharacter(objectId))
        {
        }
        else if(IsMount(objectId))
        {
            transactionManager.PurchaseMount(id, objectId, playerLastMission, OnPurchaseResponse);
        }
        else if(IsEnergyByObjectId(objectId))
        {
            transactionManager.PurchaseEnergy(id, playerLastMission, transactionId, OnPurchaseResponse);
        }
        else if(IsCurrency(objectId))
        {
            transactionManager.PurchaseGold(id, playerLastMission, transactionId, OnPurchaseResponse);
        }
        else if(IsItem(objectId) || IsPaymentPremium(objectId))
        {
            // Item ids, and any premium-paid id not caught by an earlier range, are bought through
            // PurchaseItem.
            transactionManager.PurchaseItem(id, objectId, playerLastMission, transactionId, OnPurchaseResponse);
        }
        else
        {
            // Ids in no handled range fail at once, which clears the transaction.
            OnPurchaseResult(false, objectId);   
        }
    }

    /// <summary>
    /// Gold gacha draws are checked against the profile's gold, and all other draws against the
    /// cached lastBalance. The draw is priced at price1. While another transaction is in flight
    /// nothing happens. When funds are short, the matching popup is shown regardless of other
    /// popups, and its callbacks lower the blocker.
    /// </summary>
    private void AttemptPetPurchase(string gachaId)
    {
        GachaDataModel gachaModel = Singleton<DMAccessManager>.instance.GetSingle<GachaDataModel>(gachaId.ToString());
        int currencyCount = 0;
        if(gachaModel.paymentType == (int)PaymentType.PT_GOLD)
        {
            currencyCount = Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount;
        }
        else
        {
            currencyCount = lastBalance;
        }
        
        int price = gachaModel.price1;
        if(transactionInProgress == false)
        {
            if(price <= currencyCount)
            {
                StartPurchase();

                string playerLastMission = Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission;
        
                // The empty id tells OnPurchaseResult to play the gacha result flow instead of the
                // shop success popup.
                lastTransactionObjectId = string.Empty;
                
                if(gachaModel.paymentType == (int)PaymentType.PT_GOLD)
                {
                    // The gold draw keeps the StartPurchase timeout and passes a null transaction
                    // id. The other branch cancels the timeout and passes "none".
                    transactionManager.PurchasePet(gachaId, playerLastMission, null, OnPurchaseResponse);
                }
                else
                {
                    CancelInvoke("TransmissionError");

                    transactionManager.PurchasePet(gachaId, playerLastMission, "none", OnPurchaseResponse);
                }
            }
            else
            {
                if(gachaModel.paymentType == (int)PaymentType.PT_GOLD)
                {
                    PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_CURRENCY_TITLE),
                    Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_CURRENCY_MESSAGE),
                    "CurrencyGoldBar",
                    OnDismissStandardCurrencyDialog, OnClosePopupDialog));
                }
                else
                {
                    PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_PREMIUM_TITLE),
                    Singleton<LocalizationManager>.instance.Get(NOTIFICATION_NO_PREMIUM_MESSAGE),
                    "IconPremiumCurrency",
                    OnDismissPremiumCurrencyDialog, OnClosePopupDialog));
                }
            }
        }
    }
    
    /// <summary>
    /// Adapts TransactionManager's callback shape and drops the error code and reason.
    /// </summary>
    private void OnPurchaseResponse(bool success, int errorCode, string errorReason, string objectId)
    {
        OnPurchaseResult(success, objectId);
    }

    /// <summary>
    /// Restores input and clears the transaction state before branching on the result, so each
    /// outcome leaves the shop able to accept a new request.
    /// </summary>
    private void OnPurchaseResult(bool success, string objectId)
    {
        if(inputBlocker)
        {
            inputBlocker.SetActive(false);
        }

        loadingSpinner.SetActive(false);

        transactionInProgress = false;
        
        // Also covers the gold paths, whose timeout would otherwise still fire TransmissionError
        // after a reply.
        CancelInvoke("TransmissionError"); // Just to be safe, need to cancel wait ending transaction

        if (success)
        {
            // An empty id marks a gacha draw, which plays the purchase video and then shows the
            // results dialog.
            if(lastTransactionObjectId == string.Empty)
            {
                string gachaVideoToPlay = "GachaPurchase.mp4";
                StartCoroutine(ShowGachaResults(gachaVideoToPlay));
            }
            else 
            {
                // The success popup and the success event both depend on something being
                // subscribed to PurchaseRequestSuccessAction.
                if(PurchaseRequestSuccessAction != null)
                {
                    if(PopupManager.PopupCount <= 0)
                    {
                        string popupIconName = null;

                        // Only energy, diamond and other currency ids get a popup icon. Mounts,
                        // items and other ids get a logged message and no popup.
                        if(IsEnergyByObjectId(lastTransactionObjectId))
                        {
                            popupIconName = "CurrencyEnergy";
                        }
                        else if(IsDiamond(lastTransactionObjectId))
                        {
                            popupIconName = "IconPremiumCurrency";
                        }
                        else if(IsCurrency(lastTransactionObjectId))
                        {
                            popupIconName = "CurrencyGoldBar";
                        }

                        if(popupIconName != null)
                        {
                            if(PopupManager.PopupCount <= 0)
                            {
                                PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_PURCHASE_SUCCESS_TITLE),
                                Singleton<LocalizationManager>.instance.Get(NOTIFICATION_PURCHASE_SUCCESS_MESSAGE) + " " 
                                + GetLocalizedDescription(lastTransactionObjectId),
                                popupIconName));
                            }
                        }
                        else
                        {
                            Log.Error("Didn't show success pop up for object id: " + lastTransactionObjectId);
                        }
                    }
                        
                    PurchaseRequestSuccessAction(lastTransactionObjectId);
                }
            }
        }
        else
        {
            // Failures are only logged here. Insufficient-funds and timeout popups are shown by
            // the code paths that detect them.
            Log.Error("Could not complete purchase for id: " + objectId + ", no pop up shown."); 
        }

        UpdateBalance();
    }

    /// <summary>
    /// Asks BankManager for the premium balance and passes cacheOK along. On success it stores the
    /// balance for gacha price checks and broadcasts it. On error it keeps the previous
    /// lastBalance.
    /// </summary>
    public void UpdateBalance(bool cacheOK = false)
    {
        Singleton<BankManager>.instance.GetBalance(delegate(Error balanceErr, int balance)
        {
            if (balanceErr == null)
            {
                lastBalance = balance;
                if (PremiumBalanceUpdateAction != null)
                {
                    PremiumBalanceUpdateAction(balance);
                }
            }
        },
        cacheOK);
    }
    
    /// <summary>
    /// Starts the full-screen video, then requests the pet list. The results dialog is activated in
    /// that callback whatever the response says. The coroutine yields once and ends.
    /// </summary>
    private IEnumerator ShowGachaResults(string videoName)
    {
        // Play video
        Handheld.PlayFullScreenMovie(videoName, Color.black, FullScreenMovieControlMode.CancelOnInput);
        
        // Set results dialog as ready to show
        Singleton<SessionManager>.instance.GetPets(delegate(ServerUtilities.BaseResponse resp, LitJson.JsonObject json)
        {
            gachaResultsDialog.SetActive(true);
        });
 
        yield return null;
    }
    
    /// <summary>
    /// Hides the results dialog and reports success with lastTransactionObjectId, which is empty
    /// after a gacha draw.
    /// </summary>
    private void OnPurchaseDialogViewed()
    {
        gachaResultsDialog.SetActive(false);
        if (PurchaseRequestSuccessAction != null)
        {
            PurchaseRequestSuccessAction(lastTransactionObjectId);
        }
    }
    
    private void OnCloseGachaResultsDialog()
    {   
        //Store this id to return, this function may get called by 
        //the click close event so it needs to be handled first befor the add event is called
        string curId = gachaResultsDialog.GetComponent<GachaResultsUI>().currentPetId;
        
        gachaResultsDialog.SetActive(false);
    
        // The close event runs before the success event, using the pet id captured above.
        if (CloseResultGachaPetAction != null)
        {
            CloseResultGachaPetAction(curId);
        }
        
        if (PurchaseRequestSuccessAction != null)
        {
            PurchaseRequestSuccessAction(lastTransactionObjectId);
        }
    }
    
    private void OnAddResultGachaCreature()
    {   
        string curPetId = gachaResultsDialog.GetComponent<GachaResultsUI>().currentPetId;
        
        //we need to turn the dialog off FIRST so the next one can appear when this function returns
        gachaResultsDialog.SetActive(false);
    
        if (AddResultGachaPetAction != null)
        {
            AddResultGachaPetAction(curPetId);
        }
        
        if (PurchaseRequestSuccessAction != null)
        {
            PurchaseRequestSuccessAction(lastTransactionObjectId);
        }
        
        // Shows the results close button again after a pet has been added.
        if(gachaResultsCloseButton)
        {
            gachaResultsCloseButton.SetActive(true); 
        }
    }

    /// <summary>
    /// Uses a five-second timeout.
    /// </summary>
    private void StartPurchase()
    {
        StartPurchase(5);
    }

    /// <summary>
    /// Marks the transaction, shows the spinner and blocker, and schedules TransmissionError by
    /// name. The string must match the method name and the CancelInvoke calls elsewhere.
    /// </summary>
    private void StartPurchase(float timeout)
    {
        transactionInProgress = true;
        
        if(loadingSpinner)
        {
            loadingSpinner.SetActive(true);
        }
        
        if(inputBlocker)
        {
            inputBlocker.SetActive(true);
        }
        
        Invoke("TransmissionError", timeout);
    }

    /// <summary>
    /// Raises the blocker first, then hands the first row whose objectId text equals the argument
    /// to PurchaseRequestShopData.
    /// </summary>
    public static void PurchaseRequestObjectId(string objectId)
    {
        if(instance.inputBlocker)
        {
            instance.inputBlocker.SetActive(true);
        }
        
        if(instance.shopDataList != null)
        {
            for (int i = 0; i < instance.shopDataList.Count; ++i)
            {
                if (instance.shopDataList[i].objectId.ToString() == objectId)
                {
                    instance.PurchaseRequestShopData(instance.shopDataList[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Raises the blocker, then lets AttemptPetPurchase check funds and start the draw.
    /// </summary>
    public static void PurchaseRequestGacha(string gachaId)
    {
        if(instance.inputBlocker)
        {
            instance.inputBlocker.SetActive(true);
        }
     
        instance.AttemptPetPurchase(gachaId);
    }

    /// <summary>
    /// Fires when no purchase result arrived within the timeout. It shows the transmission-error
    /// popup if none is open, hides the spinner and clears the transaction. A reply that arrives
    /// later still goes through OnPurchaseResult.
    /// </summary>
    private void TransmissionError()
    {
        if(PopupManager.PopupCount <= 0)
        {
            PopupManager.ShowPopup(PopupDataModel.Ok(Singleton<LocalizationManager>.instance.Get(NOTIFICATION_PURCHASE_ERROR_TITLE),
            Singleton<LocalizationManager>.instance.Get(NOTIFICATION_PURCHASE_ERROR_MESSAGE)));
        }

        if(loadingSpinner)
        {
            loadingSpinner.SetActive(false);
        }
        CancelPurchase();
    }
    
    /// <summary>
    /// Lowers the blocker and clears the flag. The spinner is left to the caller.
    /// </summary>
    private void CancelPurchase()
    {
        if(inputBlocker)
        {
            inputBlocker.SetActive(false);
        }
        
        transactionInProgress = false;
    }

    private void OnPurchaseRequestCancel()
    {   
        if(inputBlocker)
        {
            inputBlocker.SetActive(false);
        }

        transactionInProgress = false;
    }
}
