using System;
using Octopus.Common;
using UnityEngine;

namespace Octopus.Android.Umeng
{
    /// <summary>
    ///   Umeng Statistical Analysis class.
    /// </summary>
    public class UmengStatisticalAnalysisAndroid : OctopusSingleton<UmengStatisticalAnalysisAndroid>
    {
        /// <summary>
        ///   AndroidJavaClass instance for the Java class com.octopus.android.umeng.UmengStatisticalAnalysis.
        /// </summary>
        private AndroidJavaClass umengStatisticalAnalysisClass;
        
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
            Debug.Log("UmengStatisticalAnalysisAndroid:Init");
#endif
            try
            {
                this.umengStatisticalAnalysisClass = new AndroidJavaClass("com.octopus.android.umeng.UmengStatisticalAnalysis");
                
                // Call static init method
                this.umengStatisticalAnalysisClass.CallStatic("init", gameObject.name);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
