/*
 * The Android bridge singletons are tested through the captured log, where each Java call appears
 * as "Java <class>.<method>(<args>)". The cases cover the core, the ads, push, analytics and the
 * games center's login and billing flow.
 */
using System;
using System.Collections.Generic;
using Octopus.Android;
using Octopus.Android.CMGC;
using Octopus.Android.DaoYouDao;
using Octopus.Android.Umeng;
using UnityEngine;
using Xunit;

public class OctopusTests : EngineTest
{
    [Fact]
    public void CoreInitsWithItsObjectNameAndReadsBackTheDebugMode()
    {
        OctopusCoreAndroid core = OctopusCoreAndroid.Instance;
        core.Init();
        // Init hands Java the name of the bridge's own object, OctopusCoreAndroid, so that answers
        // can be sent back to it by message.
        Assert.Contains("Java com.octopus.android.OctopusActivity.init(OctopusCoreAndroid)", Log);
        Assert.False(core.GetIsDebugMode());
        core.SetDebugMode(true);
        Assert.True(core.GetIsDebugMode());
    }

    [Fact]
    public void AdsReachTheirJavaClassWithTheirArgumentsAndACallBeforeInitIsLogged()
    {
        DaoYouDaoAdsAndroid ads = DaoYouDaoAdsAndroid.Instance;
        ads.ShowWaiTanAd();
        // A call made before Init fails with a NullReferenceException that is logged rather than
        // thrown, so the test carries on.
        Assert.Contains("Exception: NullReferenceException", Log);
        ads.Init();
        ads.PreloadChaPingAd();
        ads.ShowChaPingAd(true);
        ads.ShowWaiTanAd();
        ads.ShowFuChuangAd();
        ads.ShowTuiTanAd();
        ads.SetFuChuangWaitanSettings(true, false);
        foreach (string call in new[] { "init(DaoYouDaoAdsAndroid)", "preloadChaPingAd()", "showChaPingAd(true)", "showWaiTanAd()", "showFuChuangAd()", "showTuiTanAd()", "setFuChuangWaitanSettings(true, false)" })
        {
            Assert.Contains("Java com.octopus.android.daoyoudao.DaoYouDaoAds." + call, Log);
        }
    }

    [Fact]
    public void PushAndAnalyticsReachTheirJavaClasses()
    {
        DaoYouDaoPushAndroid push = DaoYouDaoPushAndroid.Instance;
        push.Init();
        push.RequestPush();
        push.SetZhuoMianFuChuangActive(false);
        UmengStatisticalAnalysisAndroid.Instance.Init();
        Assert.Contains("Java com.octopus.android.daoyoudao.DaoYouDaoPush.init(DaoYouDaoPushAndroid)", Log);
        Assert.Contains("Java com.octopus.android.daoyoudao.DaoYouDaoPush.requestPush()", Log);
        Assert.Contains("Java com.octopus.android.daoyoudao.DaoYouDaoPush.setZhuoMianFuChuangActive(false)", Log);
        Assert.Contains("Java com.octopus.android.umeng.UmengStatisticalAnalysis.init(UmengStatisticalAnalysisAndroid)", Log);
    }

    [Fact]
    public void GamesCenterLogsInASecondAfterInitAndPassesBillingAnswersOn()
    {
        CMGCAndroid center = CMGCAndroid.Instance;
        string login = null;
        center.OnLoginResultEvent += (result, userid, obj) => login = userid + "|" + result;
        var answers = new List<string>();
        center.OnBillingResultEvent += (result, index, unused) => answers.Add(index + "|" + result);

        center.InitCMGC();
        Assert.Contains("CmBillingAndroid: InitializeApp", Log);
        // Login completes about one second after InitCMGC: the user is still unset at 0.9 s and
        // set by 1.1 s.
        Engine.Wait(0.9);
        Assert.Null(center.UserId);
        Engine.Wait(0.2);
        Assert.Equal("TestUser-1", center.UserId);
        Assert.Contains(center.LoginResultCode, new[] { "1", "2" });
        Assert.Equal("TestUser-1|" + center.LoginResultCode, login);
        // The text "null" in the user field becomes a null UserId.
        center.gameObject.SendMessage("OnLoginResult", "null|2|");
        Assert.Equal((null, "2"), (center.UserId, center.LoginResultCode));

        center.DoBillingWithUI("001", true, CMGCAndroid.GenerateOrderId());
        center.gameObject.SendMessage("OnBillingResult", "002|3");
        center.gameObject.SendMessage("OnBillingResult", "003|1");
        // The answer with result 3 for index 002 does not reach the event, while the answers with
        // results 2 and 1 do. Index 001 answers 2 because Pays is still false here.
        Assert.Equal(new[] { "001|2", "003|1" }, answers);
        Assert.Throws<ArgumentException>(() => center.DoBillingWithUI("", true, "order"));

        // The music flag comes from the billing SDK object, so IsMusicEnabled follows it.
        CmBillingAndroid.Instance.MusicEnabled = false;
        Assert.False(center.IsMusicEnabled());
        center.ShowMoreGames();
        center.ExitWithUI();
        Assert.Contains("the more-games screen opens", Log);
        Assert.Contains("the exit screen opens", Log);

        string orderId = CMGCAndroid.GenerateOrderId();
        // The id is the current Unix time in milliseconds padded to 16 digits. A 13-digit
        // millisecond count gets three leading zeros, and long.Parse drops them again.
        Assert.Matches("^[0-9]{16}$", orderId);
        Assert.InRange(long.Parse(orderId), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    [Fact]
    public void AnActivatedIndexIsNotBilledAgainUnlessRepeated()
    {
        CMGCAndroid center = CMGCAndroid.Instance;
        var answers = new List<string>();
        center.OnBillingResultEvent += (result, index, unused) => answers.Add(index + "|" + result);
        CmBillingAndroid.Instance.Pays = true;
        // With Pays on, three calls give two answers. The second call, which is not marked
        // repeated, is the one that logs "already activated".
        center.DoBillingWithUI("007", false, "order");
        center.DoBillingWithUI("007", false, "order");
        Assert.Contains("Billing index '007' already activated", Log);
        center.DoBillingWithUI("007", true, "order");
        Assert.Equal(new[] { "007|1", "007|1" }, answers);
    }
}
