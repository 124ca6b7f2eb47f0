using System;
using Octopus.Common;
using UnityEngine;

namespace Octopus.Android.DaoYouDao
{
    /// <summary>
    ///   DaoYouDao Ads Android Plugin.
    /// </summary>
    public class DaoYouDaoAdsAndroid : OctopusSingleton<DaoYouDaoAdsAndroid>
    {
        /// <summary>
        ///   AndroidJavaClass instance for the Java class com.octopus.android.daoyoudao.DaoYouDaoAds.
        /// </summary>
        private AndroidJavaClass daoYouDaoAdsClass;

        /// <summary>
        ///   Use this for initialization.
        /// </summary>
        void Start()
        {
        }

        /// <summary>
        ///   Update is called once per frame.
        /// </summary>
        void Update()
        {

        }

        /// <summary>
        ///   Initialize SDK.
        /// </summary>
        public void Init()
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:Init");
#endif
            try
            {
                this.daoYouDaoAdsClass = new AndroidJavaClass("com.octopus.android.daoyoudao.DaoYouDaoAds");
                
                // Call static init method
                this.daoYouDaoAdsClass.CallStatic("init", gameObject.name);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        ///   Preload ChaPing Ad.
        /// </summary>
        public void PreloadChaPingAd()
        {
            try
            {
#if true
                Debug.Log("DaoYouDaoAdsAndroid:PreloadChaPingAd");
#endif
                // Call static preloadChaPingAd method
                this.daoYouDaoAdsClass.CallStatic("preloadChaPingAd");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Show ChaPing Ad.
        /// </summary>
        public void ShowChaPingAd(bool isDialogMode)
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:ShowChaPingAd");
#endif
            try
            {
                // Call static showChaPingAd method
                this.daoYouDaoAdsClass.CallStatic("showChaPingAd", isDialogMode);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Show WaiTan Ad.
        /// </summary>
        public void ShowWaiTanAd()
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:ShowWaiTanAd");
#endif
            try
            {
                // Call static showWaiTanAd method
                this.daoYouDaoAdsClass.CallStatic("showWaiTanAd");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Show FuChuang Ad.
        /// </summary>
        public void ShowFuChuangAd()
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:ShowFuChuangAd");
#endif
            try
            {
                // Call static showFuChuangAd method
                this.daoYouDaoAdsClass.CallStatic("showFuChuangAd");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Show TuiTan dialog ad.
        /// </summary>
        public void ShowTuiTanAd()
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:ShowTuiTanAd");
#endif
            try
            {
                // Call static showTuiTanAd method
                this.daoYouDaoAdsClass.CallStatic("showTuiTanAd");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Set the properties for FuChuang and WaiTan.
        /// </summary>
        /// <param name="enableFuChaung">
        ///   Enable FuChuang.
        /// </param>
        /// <param name="enableWaiTan">
        ///   Enable WaiTan.
        /// </param>
        public void SetFuChuangWaitanSettings(bool enableFuChaung, bool enableWaiTan)
        {
#if true
            Debug.Log("DaoYouDaoAdsAndroid:SetFuChuangWaitanSettings");
#endif
            try
            {
                // Call static setFuChuangWaitanSettings method
                this.daoYouDaoAdsClass.CallStatic("setFuChuangWaitanSettings", enableFuChaung, enableWaiTan);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
    }
}
