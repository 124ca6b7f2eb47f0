/*
 * Runs the gem economy and shop on top of the CMGCAndroid billing calls. Awake loads the game
 * config and the product list from CSV text assets, seeds the stored gem count and starts a reward
 * check that re-runs itself every ten seconds. Gems, the current theme and per-theme expiry dates
 * are kept in PlayerPrefs as EncryptedData strings, read and written under one shared lock, and
 * each change raises the matching event. A successful billing callback finds the product by pay
 * code and redeems it as gems or as a theme extension, while the Show/Hide methods fetch popups
 * lazily through PopupManager.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Octopus.Android.CMGC;

namespace IapExtension
{
    public class ShopChargeManager : Singleton<ShopChargeManager>
    {
        /// <summary>
        /// Row and column offsets passed to SimpleCSVFileParser: headers sit on row 0, and data
        /// starts at row 1, column 0.
        /// </summary>
        private const int GAMECONFIG_HEADER_ROW = 0;
        private const int GAMECONFIG_DATA_COL_START = 0;
        private const int GAMECONFIG_DATA_ROW_START = 1;

        private const int IAPDATA_HEADER_ROW = 0;
        private const int IAPDATA_DATA_COL_START = 0;
        private const int IAPDATA_DATA_ROW_START = 1;

        /// <summary>
        /// ProcessShopChargeData classifies products by these markers. A name ending with the gem
        /// suffix is a gem pack whose leading number is the amount, and a name starting with the
        /// theme prefix is a theme.
        /// </summary>
        private const string PRODUCTNAME_SUFFIX_GEM = "个宝石";
        private const string PRODUCTNAME_PREFIX_THEME = "主题";

        /// <summary>
        /// Icon names under Constants.PATH_PRODUCT_ICON; {0} takes a 1-based number, giving for
        /// example "gem3" or "theme2".
        /// </summary>
        private const string PRODUCTICON_GEM = "gem{0}";
        private const string PRODUCTICON_THEME = "theme{0}";

        /// <summary>
        /// Theme id stored in ShopChargeData.Tag, later used as the theme name for the
        /// current-theme and expiry keys.
        /// </summary>
        private const string THEMEID = "theme{0}";

        // MAGIC NUMBER: The gem icon count
        private const int PRODUCTICON_COUNT_GEM = 6;

        /// <summary>
        /// PlayerPrefs keys; the expiry key is formatted per theme, so "theme1" is stored under
        /// IAP_EXT_THEME_EXPIREDATE_theme1.
        /// </summary>
        private const string KEY_GEM = "IAP_EXT_GEM";
        private const string KEY_THEME = "IAP_EXT_THEME";
        private const string KEY_THEME_EXPIREDATE = "IAP_EXT_THEME_EXPIREDATE_{0}";

        /// <summary>
        /// Holds the time the last reward was granted, or the time UpdateReward first ran.
        /// </summary>
        private const string KEY_REWARD_TIMESTAMP = "IAP_EXT_REWARD_TIEMSTAMP";

        // MAGIC NUMBER: The amount of gem to give per reward
        private const int REWARD_GEM = 50;
        // MAGIC NUMBER: The time it takes to receive unclaimed reward
        private const int REWARD_PERIOD_MINUTES = 60;
        // MAGIC NUMBER: The frequency which this game checks for reward reception
        private const float REWARD_UPDATE_INTERVAL = 10f;


        /// <summary>
        /// Raised through OnGemChanged, OnThemeChanged and OnInsufficientGem. Handler exceptions
        /// are caught and logged there, so one failing listener does not break the caller.
        /// </summary>
        public event OnGemChangedCallback OnGemChangedEvent;
        public event OnThemeChangedCallback OnThemeChangedEvent;
        public event OnInsufficientGemCallback OnInsufficientGemEvent;

        /// <summary>
        /// Static caches for the shared popups, filled on first use by the Get*Popup helpers.
        /// </summary>
        private static ShopChargePopup _shopChargePopup;
        private static ExitPopup _exitPopup;
        private static MessagePopup _messagePopup;

        /// <summary>
        /// Set by LoadIapData and LoadGameConfig in Awake. If loading fails they stay null, and the
        /// config properties below would then throw on access.
        /// </summary>
        private static List<ShopChargeData> _shopChargeDatas;
        private static GameConfig _gameConfig;

        // A object for locking when updating any product-related info.
        // When game -> gem traded, theme -> gem traded hold this object to make it atomic.
        private static readonly object _updateProductLock = new object();


        /// <summary>
        /// Read-only views of the first config row; they have values only after LoadGameConfig has
        /// run.
        /// </summary>
        public int StartingGem { get { return _gameConfig.StartingGem; } } 
        public int GemsPerRound { get { return _gameConfig.GemsPerRound; } }
        public int ScoresForBonus { get { return _gameConfig.ScoresForBonus; } }
        public int GemsPerBonus { get { return _gameConfig.GemsPerBonus; } }
        public int ThemeProlongDays { get { return _gameConfig.ThemeProlongDays; } }


        private void Awake()
        {
            // One setting drives both the music mute and the sound mute.
            bool isMusicEnabled = CMGCAndroid.Instance.IsMusicEnabled();
            Singleton<AudioManager>.Instance.MuteMusic = !isMusicEnabled;
            Singleton<AudioManager>.Instance.MuteSound = !isMusicEnabled;

            // Subscribed here and removed in OnDestroy, so billing results stop reaching this
            // manager once it is destroyed.
            CMGCAndroid.Instance.OnBillingResultEvent += HandleOnBillingFinishEvent;

            // The order matters. Config must load before GetGem, which falls back to StartingGem.
            // GetGem must then create the gem entry before UpdateReward can call AddGem, which
            // reads that entry without a default.
            LoadGameConfig();
            LoadIapData();

            GetGem();
            UpdateReward();
        }

        private void Start()
        {
        }

        private void Update()
        {
            // Escape hands exiting to CMGCAndroid.ExitWithUI; TrueExitGame is the separate path
            // that calls Application.Quit directly.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ExitGame();
            }
        }

        private void OnDestroy()
        {
            // Unregister events for native->C# callback.
            if (CMGCAndroid.Instance != null)
            {
                CMGCAndroid.Instance.OnBillingResultEvent -= HandleOnBillingFinishEvent;
            }
        }


        public static string GetRmbString(float rmb)
        {
            // Two decimal places with a yuan sign, so 12.5 gives "￥12.50".
            return "￥" + string.Format("{0:0.00}", rmb);
        }

        public static string GetTimeSpanString(TimeSpan timespan)
        {
            StringBuilder sb = new StringBuilder();

            // Once a larger unit is written, every smaller unit is written too, even when zero.
            // For example, 1 day 0 h 5 min 3 s gives "1天0小时5分3秒", while 7 seconds gives just "7秒";
            // the seconds always appear.
            bool needsBase = false;
            if (timespan.Days > 0)
            {
                needsBase = true;
                sb.Append(timespan.Days).Append("天");
            }
            if (needsBase || timespan.Hours > 0)
            {
                needsBase = true;
                sb.Append(timespan.Hours).Append("小时");
            }
            if (needsBase || timespan.Minutes > 0)
            {
                needsBase = true;
                sb.Append(timespan.Minutes).Append("分");
            }
            sb.Append(timespan.Seconds).Append("秒");

            return sb.ToString();
        }


        public void ExitGame()
        {
            CMGCAndroid.Instance.ExitWithUI();
        }


        // Play once.
        // Return true if succeed, false because of insufficient.
        public bool PlayOnce()
        {
            // GemsPerRound is charged up front; with 10 per round, a balance of 10 is enough and
            // leaves 0. On a shortfall the message popup shows the time to the next free reward,
            // and listeners get OnInsufficientGemEvent.
            if (GetGem() >= GemsPerRound)
            {
                AddGem(-GemsPerRound);
                return true;
            }
            else
            {
                ShowMessagePopup();
                OnInsufficientGem();
                return false;
            }
        }

        public void UpdateScore(int score)
        {
            int scoresForBonus = _gameConfig.ScoresForBonus;
            // The score is taken as the value before a one-point gain, and a bonus is paid when
            // that gain crosses a multiple of ScoresForBonus. With 100, score 99 gives 100/100 = 1
            // > 99/100 = 0, so a bonus is paid; score 100 gives 1 vs 1, so none is.
            int newScore = score + 1;

            if (newScore / scoresForBonus > score / scoresForBonus)
            {
                AddGem(_gameConfig.GemsPerBonus);
            }
        }


        // reward check goes here.
        public void UpdateReward()
        {
            // Grants REWARD_GEM when more than REWARD_PERIOD_MINUTES have passed since the stored
            // timestamp, then queues itself again with Invoke after REWARD_UPDATE_INTERVAL
            // seconds. Each call queues one more run, so an extra call starts a second loop.
            Debug.Log("ShopChargeManager: UpdateReward");

            string data = PlayerPrefs.GetString(KEY_REWARD_TIMESTAMP, string.Empty);

            // On the very first run this only records the current time, so the first reward comes
            // one full period later.
            if (String.IsNullOrEmpty(data))
            {
                EncryptedData<DateTime> newEnc = new EncryptedData<DateTime>(DateTime.Now);
                PlayerPrefs.SetString(KEY_REWARD_TIMESTAMP, newEnc.EncryptedValue);
            }
            else
            {
                EncryptedData<DateTime> enc = new EncryptedData<DateTime>(data, false);
                DateTime lastTime = enc.Value;

                if ((DateTime.Now - lastTime).TotalMinutes > REWARD_PERIOD_MINUTES)
                {
                    Debug.Log("ShopChargeManager: Time is due. Applying reward...");
                    AddGem(REWARD_GEM);

                    // The timestamp resets to now, not to the old time plus the period, so extra
                    // time is lost. If 65 minutes have passed, the next reward comes 60 minutes
                    // after this check, not 55.
                    EncryptedData<DateTime> newEnc = new EncryptedData<DateTime>(DateTime.Now);
                    PlayerPrefs.SetString(KEY_REWARD_TIMESTAMP, newEnc.EncryptedValue);
                }
            }

            Invoke("UpdateReward", REWARD_UPDATE_INTERVAL);
        }

        private TimeSpan GetRewardRemainingTime()
        {
            string data = PlayerPrefs.GetString(KEY_REWARD_TIMESTAMP, string.Empty);
            EncryptedData<DateTime> enc = new EncryptedData<DateTime>(data, false);
            DateTime lastTime = enc.Value;
            
            // The period minus the elapsed time: 45 minutes since the last reward leaves 15
            // minutes, and an overdue reward gives a negative span.
            return TimeSpan.FromMinutes(REWARD_PERIOD_MINUTES) - (DateTime.Now - lastTime);
        }


        public void ShowShopChargePopup()
        {
            ShopChargePopup popup = GetShopChargePopup();

            // Activates only when hidden, so repeated Show calls do not reset the popup; hiding
            // goes through the popup's Hide instead of deactivating it directly.
            if (!NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, true);
            }
        }

        public void HideShopChargePopup()
        {
            ShopChargePopup popup = GetShopChargePopup();

            if (NGUITools.GetActive(popup.gameObject))
            {
                _shopChargePopup.Hide();
            }
        }

        public void ShowExitPopup()
        {
            ExitPopup popup = GetExitPopup();

            if (!NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, true);
            }
        }

        public void HideExitPopup()
        {
            ExitPopup popup = GetExitPopup();

            if (NGUITools.GetActive(popup.gameObject))
            {
                popup.Hide();
            }
        }

        public void ShowMessagePopup()
        {
            MessagePopup popup = GetMessagePopup();

            TimeSpan remain = GetRewardRemainingTime();
            string timeRemainStr;
            // Spans at or below the 10-second interval, including negative ones, show the fixed
            // short-time text instead, because the next reward check is at most that far off.
            if (remain.TotalSeconds > REWARD_UPDATE_INTERVAL)
            {
                timeRemainStr = GetTimeSpanString(remain);
            }
            else
            {
                timeRemainStr = string.Format("不到{0}秒", REWARD_UPDATE_INTERVAL);
            }

            string message = string.Format(Constants.STRING_BUY_RECHARGE, timeRemainStr);
            popup.Configure(message);

            if (!NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, true);
            }
        }

        public void HideMessagePopup()
        {
            MessagePopup popup = GetMessagePopup();

            if (NGUITools.GetActive(popup.gameObject))
            {
                popup.Hide();
            }
        }


        public void BuyProduct(ShopChargeData data)
        {
            // Starts billing for the product's PayCode with a fresh order id; gems or themes are
            // granted only later, in HandleOnBillingFinishEvent.
            CMGCAndroid.Instance.DoBillingWithUI(data.PayCode, true, CMGCAndroid.GenerateOrderId());
        }

        public int GetGem()
        {
            // C# locks are re-entrant, so calling SetGem while this lock is held does not
            // deadlock.
            lock (_updateProductLock)
            {
                string data = PlayerPrefs.GetString(KEY_GEM, string.Empty);

                // Check integrity.
                if (string.IsNullOrEmpty(data))
                {
                    // Error: gem entry doesn't exist at all. Set to the starting amount.
                    SetGem(StartingGem);
                    // Re-reads so the returned value comes from the entry SetGem just wrote; that
                    // seeding also raises OnGemChanged with an increment of 0.
                    data = PlayerPrefs.GetString(KEY_GEM, string.Empty);
                }

                EncryptedData<int> enc = new EncryptedData<int>(data, false);
                return enc.Value;
            }
        }

        public void SetGem(int amount)
        {
            lock (_updateProductLock)
            {
                EncryptedData<int> enc = new EncryptedData<int>();
                enc.Value = amount;
                PlayerPrefs.SetString(KEY_GEM, enc.EncryptedValue);
                // Reports the new total with an increment of 0, so listeners can tell an overwrite
                // from a gain or a spend.
                OnGemChanged(amount, 0);
            }
        }

        public int AddGem(int amount)
        {
            lock (_updateProductLock)
            {
                string data = PlayerPrefs.GetString(KEY_GEM);
                EncryptedData<int> enc = new EncryptedData<int>(data, false);

                // Negative amounts spend gems, so 30 stored plus -10 gives 20; that total is both
                // returned and passed to OnGemChanged.
                int newAmount = enc.Value + amount;
                enc.Value = newAmount;
                PlayerPrefs.SetString(KEY_GEM, enc.EncryptedValue);

                OnGemChanged(newAmount, amount);

                return newAmount;
            }
        }

        
        public string GetThemeName()
        {
            lock (_updateProductLock)
            {
                string encString = PlayerPrefs.GetString(KEY_THEME);
                EncryptedData<string> enc = new EncryptedData<string>(encString, false);
                enc.EncryptedValue = PlayerPrefs.GetString(KEY_THEME);
                return enc.Value;
            }
        }

        public void SetThemeName(string themeName)
        {
            lock (_updateProductLock)
            {
                EncryptedData<string> enc = new EncryptedData<string>();
                // RedeemProduct calls this after extending the expiry, so listeners see the new
                // date when the theme becomes current.
                enc.Value = themeName;
                PlayerPrefs.SetString(KEY_THEME, enc.EncryptedValue);
                OnThemeChanged(themeName);
            }
        }


        public void ProlongThemeExpireDate(string themeName)
        {
            // Extends from the later of the stored expiry and now. With 30 prolong days, a theme
            // expiring in 3 days ends up with 33 days left, while an expired one gets 30 days from
            // now.
            DateTime prevExpireDate = GetExpireDateForTheme(themeName);
            
            if (DateTime.Now > prevExpireDate)
            {
                prevExpireDate = DateTime.Now;
            }
            prevExpireDate = prevExpireDate.AddDays(ThemeProlongDays);
            SetThemeExpireDate(themeName, prevExpireDate);
        }

        public DateTime GetExpireDateForTheme(string themeName)
        {
            lock (_updateProductLock)
            {
                string key = string.Format(KEY_THEME_EXPIREDATE, themeName);

                string data = PlayerPrefs.GetString(key);
                EncryptedData<string> enc = new EncryptedData<string>(data, false);
                string expireDateStr = enc.Value;
                // A theme with no stored date reads as expiring now, so ProlongThemeExpireDate
                // starts it from the current time.
                if (string.IsNullOrEmpty(expireDateStr))
                {
                    return DateTime.Now;
                }

                // Parses the text written by expireDate.ToString() in SetThemeExpireDate, so both
                // depend on the same culture's date format.
                DateTime expireDate = DateTime.Parse(expireDateStr);
                return expireDate;
            }
        }

        public void SetThemeExpireDate(string themeName, DateTime expireDate)
        {
            lock (_updateProductLock)
            {
                string key = string.Format(KEY_THEME_EXPIREDATE, themeName);
                EncryptedData<string> enc = new EncryptedData<string>(expireDate.ToString());
                PlayerPrefs.SetString(key, enc.EncryptedValue);

                // Raises OnThemeChanged with the theme's name even though only its expiry changed,
                // which makes ShopChargePopup refresh its time-left labels.
                OnThemeChanged(themeName);
            }
        }


        public void TrueExitGame()
        {
            Debug.LogWarning("*******TrueExitGame*******");
            // Quits at once, without the CMGCAndroid exit UI that ExitGame uses.
            Application.Quit();
        }


        private void LoadGameConfig()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(Constants.PATH_GAMECONFIG);
            if (textAsset == null)
            {
                Debug.LogWarning("Could not load IAP data.");
                return;
            }

            if (string.IsNullOrEmpty(textAsset.text))
            {
                Debug.LogWarning("IAP data invalid.");
                return;
            }

            try
            {
                // Maps each CSV header cell to the GameConfig property it fills.
                Dictionary<string, string> headerFieldRenameTable = new Dictionary<string, string>
                {
                    {"初始二级货币数量", "StartingGem"},
                    {"每局消耗二级货币数量", "GemsPerRound"},
                    {"每得多少分获得一次二级货币奖励", "ScoresForBonus"},
                    {"每次奖励二级货币数量", "GemsPerBonus"},
                    {"每次购买主题延长时间（天）", "ThemeProlongDays"},
                };

                GameConfig[] dataObjects = SimpleCSVFileParser.ToObject<GameConfig>(textAsset.text,
                                                                                     GAMECONFIG_HEADER_ROW,
                                                                                     GAMECONFIG_DATA_COL_START,
                                                                                     GAMECONFIG_DATA_ROW_START,
                                                                                     -1,
                                                                                     -1,
                                                                                     headerFieldRenameTable);

                // Only the first data row is used. An empty result throws here and is logged by
                // the catch, leaving _gameConfig unset.
                _gameConfig = dataObjects[0];
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void LoadIapData()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(Constants.PATH_IAPDATA);
            if (textAsset == null)
            {
                Debug.LogWarning("Could not load IAP data.");
                return;
            }

            if (string.IsNullOrEmpty(textAsset.text))
            {
                Debug.LogWarning("IAP data invalid.");
                return;
            }

            try
            {
                // Only these four columns come from the file; ProductType, ProductIcon and Tag are
                // filled by ProcessShopChargeDatas.
                Dictionary<string, string> headerFieldRenameTable = new Dictionary<string, string>
                {
                    {"序号", "Index"},
                    {"计费代码", "PayCode"},
                    {"计费点名称", "ProductName"},
                    {"资费（元）", "ProductCost"},
                };

                ShopChargeData[] dataObjects = SimpleCSVFileParser.ToObject<ShopChargeData>(textAsset.text,
                                                                                           IAPDATA_HEADER_ROW,
                                                                                           IAPDATA_DATA_COL_START,
                                                                                           IAPDATA_DATA_ROW_START,
                                                                                           -1,
                                                                                           -1,
                                                                                           headerFieldRenameTable);

                // Process loaded data.
                dataObjects = ProcessShopChargeDatas(dataObjects);
            
                // If processing throws, for example on an invalid ProductType, this assignment is
                // skipped and the list stays null.
                _shopChargeDatas = new List<ShopChargeData>(dataObjects);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Three passes over the rows. It drops rows that ProcessShopChargeData rejects, sorts the
        /// rest by Index, then counts gems and themes so each gem gets an icon and each theme a
        /// 1-based id in sorted order.
        /// </summary>
        private ShopChargeData[] ProcessShopChargeDatas(ShopChargeData[] datas)
        {
            // Process loaded data.
            List<ShopChargeData> list = new List<ShopChargeData>();
            // Pass 1: filter valid ShopChargeData objects
            for (int i = 0; i < datas.Length; ++i)
            {
                ShopChargeData data = datas[i];

                if (ProcessShopChargeData(data))
                {
                    list.Add(data);
                }
                else
                {
                    Debug.Log("Skipping ShopChargeData #" + i + " due to processing failure.");
                }
            }

            // Sort the list based on Index property.
            list.Sort(delegate(ShopChargeData data1, ShopChargeData data2)
            {
                // Ascending Index; every kept row has an Index of at least 1.
                return data1.Index - data2.Index;
            });

            // Decide ProductIcon
            // Count the number of gems and themes.
            int gemCount = 0;
            int themeCount = 0;
            for (int i = 0; i < list.Count; ++i)
            {
                ShopChargeData data = list[i];

                switch (data.ProductType)
                {
                    case ProductType.Gem:
                        ++gemCount;
                        break;
                    case ProductType.Theme:
                        ++themeCount;
                        break;
                    default:
                    case ProductType.None:
                        // Rows that pass ProcessShopChargeData always have Gem or Theme set, so
                        // this only guards the enum; if reached, it aborts the whole load through
                        // LoadIapData's catch.
                        throw new ArgumentOutOfRangeException("ShopChargeData #" + data.Index + " has invalid ProductType: " + data.ProductType);
                }
            }

            int gemIndex = 0;
            int themeIndex = 0;

            for (int i = 0; i < list.Count; ++i)
            {
                ShopChargeData data = list[i];

                switch (data.ProductType)
                {
                    case ProductType.Gem:
                        // Spreads the gem packs over the 6 icons by rank. With 4 packs the ranks
                        // give 1.5, 3, 4.5 and 6, which truncate to gem1, gem3, gem4 and gem6.
                        // With 8 packs the first gives 0.75, so Math.Max lifts it to gem1.
                        int iconIndex = Math.Max(1, (int)((gemIndex + 1.0f) / gemCount * PRODUCTICON_COUNT_GEM));
                        data.ProductIcon = string.Format(PRODUCTICON_GEM, iconIndex);
                        ++gemIndex;
                        break;
                    case ProductType.Theme:
                        data.ProductIcon = string.Format(PRODUCTICON_THEME, themeIndex + 1);
                        // Icon and Tag get the same number, so the second theme in Index order
                        // gets theme2 for both.
                        data.Tag = string.Format(THEMEID, themeIndex + 1);
                        ++themeIndex;
                        break;
                }
            }

            return list.ToArray();
        }

        private bool ProcessShopChargeData(ShopChargeData data)
        {
            try
            {
                int index = data.Index;
                if (index < 1)
                {
                    Debug.Log("ProcessShopChargeData: Invalid Index: " + index + ", must >= 1.");
                    return false;
                }

                // The trimmed name is used only for the checks; ProductName itself keeps its
                // original text.
                string name = (data.ProductName != null) ? data.ProductName.Trim(' ', '\t', '\n', '\r') : null;
                if (string.IsNullOrEmpty(name))
                {
                    Debug.Log("ProcessShopChargeData: Empty ProductName.");
                    return false;
                }

                // The gem test runs first, so a name matching both markers counts as a gem.
                if (name.EndsWith(PRODUCTNAME_SUFFIX_GEM))
                {
                    data.ProductType = ProductType.Gem;

                    string gemString = name.Remove(name.Length - PRODUCTNAME_SUFFIX_GEM.Length);
                    int gemValue;

                    if (string.IsNullOrEmpty(gemString) || !int.TryParse(gemString, out gemValue))
                    {
                        Debug.Log("ProcessShopChargeData: Invalid gem amount.");
                        return false;
                    }

                    // Tag keeps the parsed amount as text, such as "100", which RedeemProduct
                    // later turns back into a number with int.Parse.
                    data.Tag = gemValue.ToString();
                }
                else if (name.StartsWith(PRODUCTNAME_PREFIX_THEME))
                {
                    // The theme's Tag is filled later by ProcessShopChargeDatas, based on sort
                    // order.
                    data.ProductType = ProductType.Theme;
                }
                else
                {
                    Debug.Log("ProcessShopChargeData: Empty ProductName.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Error processing ShopChargeData. Data will be dropped.");
                Debug.LogException(ex);

                return false;
            }
        }


        // explicitly spawn popup if not done already
        private ShopChargePopup GetShopChargePopup()
        {
            // The product list is handed to the popup only on this first fetch, so later changes
            // to _shopChargeDatas do not reach it.
            if (_shopChargePopup == null)
            {
                _shopChargePopup = PopupManager.Instance.GetPopup<ShopChargePopup>(true);
                _shopChargePopup.Configure(_shopChargeDatas);
            }

            return _shopChargePopup;
        }

        private ExitPopup GetExitPopup()
        {
            if (_exitPopup == null)
            {
                _exitPopup = PopupManager.Instance.GetPopup<ExitPopup>(true);
            }

            return _exitPopup;
        }

        private MessagePopup GetMessagePopup()
        {
            if (_messagePopup == null)
            {
                _messagePopup = PopupManager.Instance.GetPopup<MessagePopup>(true);
            }

            return _messagePopup;
        }


        private void OnGemChanged(int val, int inc)
        {
            // Listener exceptions are logged, not rethrown, so AddGem and SetGem still return
            // normally; these handlers run while _updateProductLock is held.
            if (OnGemChangedEvent != null)
            {
                try
                {
                    OnGemChangedEvent(val, inc);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        private void OnInsufficientGem()
        {
            if (OnInsufficientGemEvent != null)
            {
                try
                {
                    OnInsufficientGemEvent();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        private void OnThemeChanged(string themeName)
        {
            if (OnThemeChangedEvent != null)
            {
                try
                {
                    OnThemeChangedEvent(themeName);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }


        private void RedeemProduct(ShopChargeData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            switch (data.ProductType)
            {
                case ProductType.Gem:
                    // A gem Tag holds the amount as text; a theme Tag holds the theme id, which is
                    // used both to extend its expiry and to make it current.
                    AddGem(int.Parse(data.Tag));
                    break;
                case ProductType.Theme:
                    ProlongThemeExpireDate(data.Tag);
                    SetThemeName(data.Tag);
                    break;
                default:
                    throw new System.Exception("ShopChargeManager: Invalid ProductType: " + data.ProductType + ". This should never happen.");
            }
        }

        private ShopChargeData GetShopChargeDataByPayCode(string paycode)
        {
            foreach (ShopChargeData data in _shopChargeDatas)
            {
                // Linear search by PayCode; if codes repeat, the first match wins.
                if (data.PayCode == paycode)
                {
                    return data;
                }
            }
            return null;
        }


        // Callback events
        public delegate void OnGemChangedCallback(int val, int inc);
        public delegate void OnThemeChangedCallback(string themeName);
        public delegate void OnInsufficientGemCallback();

        private void HandleOnBillingFinishEvent(string billingResult, string billingIndex, string unused)
        {
            // Only a result of "1" redeems a product, and every other result is ignored;
            // billingIndex is matched against each product's PayCode.
            if (billingResult == "1")
            {
                ShopChargeData data = GetShopChargeDataByPayCode(billingIndex);
                if (data == null)
                {
                    Debug.LogError("ShopChargeManager: Unable to find ShopChargeData with matching billing index: " + billingIndex);
                    return;
                }

                RedeemProduct(data);
            }
        }
    }
}
