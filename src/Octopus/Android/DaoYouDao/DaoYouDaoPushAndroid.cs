using System;
using Octopus.Common;
using UnityEngine;

namespace Octopus.Android.DaoYouDao
{
    /// <summary>
    ///   DaoYouDaoPushAndroid
    /// </summary>
    public class DaoYouDaoPushAndroid : OctopusSingleton<DaoYouDaoPushAndroid>
    {
        /// <summary>
        ///   AndroidJavaClass instance for the Java class com.octopus.android.daoyoudao.DaoYouDaoPush.
        /// </summary>
        private AndroidJavaClass daoYouDaoPushClass;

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
            Debug.Log("DaoYouDaoPushAndroid:Init");
#endif
            try
            {
                this.daoYouDaoPushClass = new AndroidJavaClass("com.octopus.android.daoyoudao.DaoYouDaoPush");
                
                // Call static init method
                this.daoYouDaoPushClass.CallStatic("init", gameObject.name);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        ///   Request the Push.
        /// </summary>
        public void RequestPush()
        {
#if true
            Debug.Log("DaoYouDaoPushAndroid:RequestPush");
#endif
            try
            {
                this.daoYouDaoPushClass.CallStatic("requestPush");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        ///   Set whether the ZhuoMian FuChuang is active.
        /// </summary>
        public void SetZhuoMianFuChuangActive(bool enabled)
        {
#if true
            Debug.Log("DaoYouDaoPushAndroid:SetZhuoMianFuChuangActive");
#endif
            try
            {
                this.daoYouDaoPushClass.CallStatic("setZhuoMianFuChuangActive", enabled);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
