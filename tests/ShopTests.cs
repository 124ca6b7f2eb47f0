/*
 * ShopChargeManager is tested for its settings and catalogue read from CSV files under Resources,
 * its gem wallet kept encoded in PlayerPrefs, the play fee, the score bonus, the hourly reward,
 * theme expiry and muting. The manager reads its files when Instance is first touched in a test,
 * so a folder switch or a billing flag has to be set before that. The private catalogue is read by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IapExtension;
using UnityEngine;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// This must match the key the manager stores the reward time under, spelled exactly as it is.
    /// </summary>
    private const string RewardKey = "IAP_EXT_REWARD_TIEMSTAMP";

    /// <summary>
    /// If the static field is renamed, GetField returns null and this line throws.
    /// </summary>
    private static List<ShopChargeData> Catalogue() =>
        (List<ShopChargeData>)typeof(ShopChargeManager).GetField("_shopChargeDatas", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// The time is stored in the same encoded form the manager reads, so a test can pretend the
    /// last reward was given earlier.
    /// </summary>
    private static void StoreRewardTime(DateTime time) => PlayerPrefs.SetString(RewardKey, new EncryptedData<DateTime>(time).EncryptedValue);

    [Fact]
    public void WakeReadsTheSettingsAndTheSortedTypedCatalogue()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        Assert.Equal((50, 10, 10, 5, 30), (shop.StartingGem, shop.GemsPerRound, shop.ScoresForBonus, shop.GemsPerBonus, shop.ThemeProlongDays));
        List<ShopChargeData> products = Catalogue();
        Assert.Equal(Enumerable.Range(1, 8), products.Select(p => p.Index));
        Assert.Equal(new[] { "gem1", "gem2", "gem3", "gem4", "gem5", "gem6", "theme1", "theme2" }, products.Select(p => p.ProductIcon));
        Assert.Equal(new[] { "10", "22", "35", "60", "130", "200", "theme1", "theme2" }, products.Select(p => p.Tag));
        Assert.Equal(ProductType.Theme, products[6].ProductType);
        Assert.Equal(("001", "10个宝石", 2f, ProductType.Gem), (products[0].PayCode, products[0].ProductName, products[0].ProductCost, products[0].ProductType));
    }

    [Fact]
    public void CatalogueSkipsBadRows()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string data = Path.Combine(folder, "IapExtensionPlatformRes", "CMGC");
        Directory.CreateDirectory(data);
        // GameConfig.csv is copied unchanged so that only the product rows differ from the shipped
        // data.
        File.Copy(Path.Combine(Resources.folder, "IapExtensionPlatformRes", "CMGC", "GameConfig.csv"), Path.Combine(data, "GameConfig.csv"));
        File.WriteAllText(Path.Combine(data, "IapData.csv"),
            "序号,计费代码,计费点名称,资费（元）\n9,009,主题沙漠,2\n0,000,5个宝石,1\n2,002, ,1\n3,003,礼包,1\n4,004,多个宝石,1\n\n5,005,20个宝石,3\n");
        Resources.folder = folder;

        ShopChargeManager unused = ShopChargeManager.Instance;
        Assert.Equal(new[] { (5, "gem6", "20"), (9, "theme1", "theme1") }, Catalogue().Select(p => (p.Index, p.ProductIcon, p.Tag)));
        Assert.Contains("Invalid Index: 0", Log);
        Assert.Contains("Empty ProductName", Log);
        Assert.Contains("Invalid gem amount", Log);
        Assert.Equal(4, Log.Split("Skipping ShopChargeData").Length - 1);
    }

    [Fact]
    public void CsvParserRenamesAndReadsTheGivenRowsAndColumns()
    {
        const string text = "title\r\nid,序号,计费点名称,Other\r\nx,1,a,zz\r\n\r\nx,2,b,zz\r\nx,3,c,zz\r\n";
        var rename = new Dictionary<string, string> { { "序号", "Index" }, { "计费点名称", "ProductName" } };

        // With -1 for both limits, every data row from row 2 is read and the blank line is
        // skipped.
        ShopChargeData[] all = SimpleCSVFileParser.ToObject<ShopChargeData>(text, 1, 1, 2, -1, -1, rename);
        Assert.Equal(new[] { (1, "a"), (2, "b"), (3, "c") }, all.Select(d => (d.Index, d.ProductName)));

        // With the limits 4 and 1, only the Index column is read and only the rows for 1 and 2
        // come back.
        ShopChargeData[] part = SimpleCSVFileParser.ToObject<ShopChargeData>(text, 1, 1, 2, 4, 1, rename);
        Assert.Equal(new[] { (1, (string)null), (2, null) }, part.Select(d => (d.Index, d.ProductName)));

        ShopChargeData[] fromNameColumn = SimpleCSVFileParser.ToObject<ShopChargeData>(text, 1, 2, 5, -1, -1, rename);
        // Starting at column 2 skips Index, which stays 0, and starting at row 5 leaves only the
        // last row.
        Assert.Equal((0, "c"), (fromNameColumn.Single().Index, fromNameColumn.Single().ProductName));
    }

    [Fact]
    public void WalletStartsAtStartingGemAndKeepsItsAmountEncoded()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        var changes = new List<(int, int)>();
        shop.OnGemChangedEvent += (val, inc) => changes.Add((val, inc));
        Assert.Equal(50, shop.GetGem());

        shop.SetGem(7);
        Assert.Equal(10, shop.AddGem(3));
        Assert.Equal(10, shop.GetGem());
        // SetGem raises the event with an increment of 0. AddGem returns the new total and raises
        // the event with the amount added.
        Assert.Equal(new[] { (7, 0), (10, 3) }, changes);
        string stored = PlayerPrefs.GetString("IAP_EXT_GEM");
        Assert.NotEqual("10", stored);
        Assert.Equal(10, new EncryptedData<int>(stored, false).Value);
    }

    [Fact]
    public void PlayOnceTakesTheFeeOrShowsTheMessage()
    {
        NewUIRoot();
        ShopChargeManager shop = ShopChargeManager.Instance;
        bool insufficient = false;
        shop.OnInsufficientGemEvent += () => insufficient = true;
        // Each round costs GemsPerRound (10), so 15 becomes 5. The second try fails because 5 is
        // less than 10; the gems are unchanged and the insufficient-gem event fires.
        shop.SetGem(15);

        Assert.True(shop.PlayOnce());
        Assert.Equal(5, shop.GetGem());
        Assert.False(insufficient);

        Assert.False(shop.PlayOnce());
        Assert.Equal(5, shop.GetGem());
        Assert.True(insufficient);
        MessagePopup popup = PopupManager.Instance.GetPopup<MessagePopup>(true);
        Assert.True(popup.gameObject.activeInHierarchy);
        // The shared message popup shows the time left until the next reward. Just after start
        // that is 59 minutes and 5x seconds, or exactly one hour when no second has ticked.
        Assert.Matches("距离下次奖励还有:\n\n(59分5\\d|1小时0分0)秒$", popup.messageLabel.text);
    }

    [Fact]
    public void ScoreBonusOnlyOnANewMultiple()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        // With ScoresForBonus 10 and GemsPerBonus 5, a score of 8 adds nothing, 9 adds 5 (50 to
        // 55), and 10 adds nothing more.
        shop.UpdateScore(8);
        Assert.Equal(50, shop.GetGem());
        shop.UpdateScore(9);
        Assert.Equal(55, shop.GetGem());
        shop.UpdateScore(10);
        Assert.Equal(55, shop.GetGem());
    }

    [Fact]
    public void HourlyRewardIsGivenEveryTenSecondsOnceAnHourHasPassed()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        Assert.Equal(50, shop.GetGem());
        // The reward time is stored as soon as Instance is first created.
        Assert.NotEqual("", PlayerPrefs.GetString(RewardKey));

        StoreRewardTime(DateTime.Now.AddMinutes(-59));
        // The reward is checked every 10 s. A time 59 minutes back gives nothing, while 61 minutes
        // back adds 50 and stores now, so the next check gives nothing.
        Engine.Wait(10);
        Assert.Equal(50, shop.GetGem());

        StoreRewardTime(DateTime.Now.AddMinutes(-61));
        Engine.Wait(10);
        Assert.Equal(100, shop.GetGem());
        DateTime stored = new EncryptedData<DateTime>(PlayerPrefs.GetString(RewardKey), false).Value;
        Assert.InRange(stored, DateTime.Now.AddSeconds(-5), DateTime.Now);
        Engine.Wait(10);
        Assert.Equal(100, shop.GetGem());
    }

    [Fact]
    public void ThemesKeepTheirNameAndExpiryAndProlongFromTheLaterDate()
    {
        ShopChargeManager shop = ShopChargeManager.Instance;
        var changed = new List<string>();
        shop.OnThemeChangedEvent += name => changed.Add(name);
        shop.SetThemeName("theme2");
        Assert.Equal("theme2", shop.GetThemeName());
        // A theme with no stored expiry reports about the current time.
        Assert.InRange(shop.GetExpireDateForTheme("theme1"), DateTime.Now.AddSeconds(-5), DateTime.Now);

        shop.SetThemeExpireDate("theme1", DateTime.Now.AddDays(-3));
        shop.ProlongThemeExpireDate("theme1");
        // An expired date is prolonged from now, giving now plus 30 days. A future date is
        // prolonged from itself, so 10 days ahead becomes 40.
        Assert.InRange(shop.GetExpireDateForTheme("theme1"), DateTime.Now.AddDays(30).AddSeconds(-5), DateTime.Now.AddDays(30));

        shop.SetThemeExpireDate("theme2", DateTime.Now.AddDays(10));
        shop.ProlongThemeExpireDate("theme2");
        Assert.InRange(shop.GetExpireDateForTheme("theme2"), DateTime.Now.AddDays(40).AddSeconds(-5), DateTime.Now.AddDays(40));
        // Each name change and each expiry change raises the event with the theme's name, which
        // gives five events for these five calls.
        Assert.Equal(new[] { "theme2", "theme1", "theme1", "theme2", "theme2" }, changed);
    }

    [Fact]
    public void SoundIsMutedWhenTheBillingSdkTurnsMusicOff()
    {
        // The flag is set before Instance is created; creating it then mutes both music and sound.
        CmBillingAndroid.Instance.MusicEnabled = false;
        ShopChargeManager unused = ShopChargeManager.Instance;
        Assert.True(AudioManager.Instance.MuteMusic);
        Assert.True(AudioManager.Instance.MuteSound);
    }
}
