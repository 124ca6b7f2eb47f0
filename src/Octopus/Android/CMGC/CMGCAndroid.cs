using System;
using Octopus.Common;
using UnityEngine;

namespace Octopus.Android.CMGC
{
    /// <summary>
    ///   CM(China-mobile) Games Center Android SDK and Octopus Leon SDK.
    /// </summary>
    public class CMGCAndroid : OctopusSingleton<CMGCAndroid>
    {
        /// <summary>
        ///   Login result event callback delegation.
        /// </summary>
        public delegate void OnLoginResultEventCallback(string result, string userid, string obj);

        /// <summary>
        ///   The event to invoke when login result changed.
        /// </summary>
        public event OnLoginResultEventCallback OnLoginResultEvent;

        /// <summary>
        ///   Billing result event callback delegation.
        /// </summary>
        public delegate void OnBillingResultEventCallback(string result, string billingIndex, string unused);
        
        /// <summary>
        ///   The event to invoke when billing result changed.
        /// </summary>
        public event OnBillingResultEventCallback OnBillingResultEvent;
        
        /// <summary>
        ///   Virtual user id.
        /// </summary>
        private string _userid;
        
        /// <summary>
        ///   Login result code.
        /// </summary>
        private string _loginResultCode;
        
        /// <summary>
        ///   Billing index.
        /// </summary>
        private string _billingIndex;

        /// <summary>
        ///   Login result code.
        /// </summary>
        public string LoginResultCode
        {
            get { return this._loginResultCode; }
        }

        /// <summary>
        ///   Logged in user ID.
        /// </summary>
        public string UserId
        {
            get { return this._userid; }
        }
        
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
            Debug.Log("CMGCAndroid:Init");
#endif
        }
        
        /// <summary>
        ///   Initialize CMGC.
        /// </summary>
        public void InitCMGC()
        {
#if true
            Debug.Log("CMGCAndroid:InitCMGC");
#endif
            // initialize CmBillingAndroid plugin instance.
            CmBillingAndroid.Instance.InitializeApp();
            
            Invoke("SimulateLoginSuccess", 1f);
        }
        
        /// <summary>
        ///   Do billing with UI.
        /// </summary>
        /// <param name="billingIndex">
        ///   Billing index.
        /// </param>
        /// <param name="isRepeated">
        ///   Repeat all process in SDK.
        /// </param>
        public void DoBillingWithUI(string billingIndex, bool isRepeated, string cpParam)
        {
#if true
            Debug.Log("CMGCAndroid:DoBillingWithUI");
#endif

            if (string.IsNullOrEmpty(billingIndex))
            {
                throw new ArgumentException("billingIndex");
            }

            if (isRepeated || CmBillingAndroid.Instance.GetActivateFlag(billingIndex) == false)
            {
                string orderId = GenerateOrderId();
                
#if true
                Debug.Log("CMGCAndroid:DoBillingWithUI: OrderId = " + orderId);
#endif
                
                CmBillingAndroid.Instance.DoBilling(
                    true,
                    isRepeated,
                    billingIndex,
                    orderId,
                    name,       // call back object name
                    "OnBillingResult" // call back method name.
                );
            }
            else
            {
#if true
                Debug.Log("CMGCAndroid:DoBillingWithUI: Billing index '" + billingIndex + "' already activated. Skip SDK billing process.");
#endif
            }
        }

        /// <summary>
        ///   Gets a flag that the CM GC Leon SDK is in music enabled mode.
        ///   It's DEFAULT TRUE, but It have to check this value.
        /// </summary>
        /// <returns>The music enabled.</returns>
        public bool IsMusicEnabled()
        {
#if true
            Debug.Log("CMGCAndroid:IsMusicEnabled");
#endif
            return CmBillingAndroid.Instance.IsMusicEnabled();
        }
        
        /// <summary>
        ///   Show more game ad contents.
        /// </summary>
        public void ShowMoreGames()
        {
#if true
            Debug.Log("CMGCAndroid:ShowMoreGames");
#endif
            CmBillingAndroid.Instance.ShowMoreGames();
        }

        /// <summary>
        ///   Real exit application with UI.
        /// </summary>
        public void ExitWithUI()
        {
#if true
            Debug.Log("CMGCAndroid:ExitWithUI");
#endif
            CmBillingAndroid.Instance.ExitWithUI();
        }

        /// <summary>
        ///   Billing Result call back method, called from android plugin.
        /// </summary>
        /// <param name="result">
        ///   The format of result is only on "BillingBillingIndex|Result" because Unity 'SendMessage' method had limit to one parameter.
        /// </param>
        private void OnBillingResult(string result)
        {
#if true
            Debug.Log("CMGCAndroid:OnBillingResult: " + (result ?? "(null)"));
#endif
            if (OnBillingResultEvent != null)
            {
                string[] splited = result.Split(new char[] { '|' });
                string res = splited[1];

                // if result is purchasing cancelled, do not call event.
                if (res == "3") return;

                string billingIndex = splited[0];

                OnBillingResultEvent(res, billingIndex, null);
            }
        }
        
        /// <summary>
        ///   Login result call back method, called from android plugin.
        /// </summary>
        /// <param name="argsStr">
        ///   The format of result is only on "User ID|Result|Reserved", because Unity 'SendMessage' method had limit to one parameter.
        /// </param>
        private void OnLoginResult(string argsStr)
        {
#if true
            Debug.Log("CMGCAndroid:OnLoginResult: " + (argsStr ?? "(null)"));
#endif
            string[] splited = argsStr.Split(new[] {'|'});
            string userid = splited[0];
            string loginResultCode = splited[1];
            string reserved = splited.Length > 2 ? splited[2] : null;

            _userid = userid == "null" ? null : userid;
            _loginResultCode = loginResultCode;
             
            if (OnLoginResultEvent != null)
            {
                OnLoginResultEvent(loginResultCode, userid, reserved);
            }
        }

        /// <summary>
        ///   For test only. Calls OnLoginResult for a test user with a random result code of 1 or 2.
        /// </summary>
        private void SimulateLoginSuccess()
        {
#if true
            Debug.Log("CMGCAndroid:SimulateLoginSuccess");
#endif
            string userId = "TestUser-1";
            int resultType = UnityEngine.Random.Range(0, 2);
            resultType = resultType == 0 ? 1 : 2;
            OnLoginResult(string.Format("{0}|{1}|{2}", userId, resultType, string.Empty));
        }

        /// <summary>
        ///   For test only. Calls OnBillingResult with result '1' for the current billing index.
        /// </summary>
        private void SimulateBillingSuccess()
        {
#if true
            Debug.Log("CMGCAndroid:SimulateBillingSuccess");
#endif
            OnBillingResult(_billingIndex + "|1");
        }

        /// <summary>
        ///   Generate virtual user id.
        /// </summary>
        /// <returns>
        ///   Generated virtual user id.
        /// </returns>
        private static string GenerateUserId()
        {
            return string.Format("TestUser-{0:00000}", UnityEngine.Random.Range(0, 10000));
        }
        
        /// <summary>
        ///   Generate order id.
        /// </summary>
        /// <returns>
        ///   Generated order id.
        /// </returns>
        public static string GenerateOrderId()
        {
            DateTime t2 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan t3 = (DateTime.UtcNow - t2);
            long ts = (long)(t3.TotalMilliseconds);
            return string.Format("{0:D16}", ts);
        }
    }
}
