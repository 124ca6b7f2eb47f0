using System;
using Octopus.Common;
using UnityEngine;

namespace Octopus.Android
{
    /// <summary>
    ///   Octopus Common Java plugin.
    /// </summary>
    public class OctopusCoreAndroid : OctopusSingleton<OctopusCoreAndroid>
    {
        /// <summary>
        ///   OctopusCore Activity class.
        /// </summary>
        private AndroidJavaClass octopusCoreClass;
        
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
        ///   Initialize OctopusCoreAndroid.
        /// </summary>
        public void Init()
        {
#if true
            Debug.Log("OctopusCoreAndroid:Init");
#endif
            try
            {
                octopusCoreClass = new AndroidJavaClass("com.octopus.android.OctopusActivity");
                
                // Call static init method.
                octopusCoreClass.CallStatic("init", gameObject.name);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }            
        }
        
        /// <summary>
        ///   Gets a value indicating whether this instance is debug mode.
        /// </summary>
        /// <returns>
        ///   true if this instance is debug mode; otherwise, false.
        /// </returns>
        public bool GetIsDebugMode()
        {
#if true
            Debug.Log("OctopusCoreAndroid:GetIsDebugMode");
#endif
            try
            {
                return octopusCoreClass.CallStatic<bool>("getIsDebugMode");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return false;
        }
        
        /// <summary>
        ///   Sets the debug mode.
        /// </summary>
        /// <param name="debugMode">
        ///   If set to <c>true</c> debug mode.
        /// </param>
        public void SetDebugMode(bool debugMode)
        {
#if true
            Debug.Log("OctopusCoreAndroid:SetDebugMode");
#endif
            try
            {
                Debug.Log("OctopusCore:Setting debug mode = " + debugMode);
                
                octopusCoreClass.CallStatic("setDebugMode", debugMode);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

}
