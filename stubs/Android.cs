// Stand-ins for the Android side: UnityEngine.AndroidJavaClass, which prints each static call
// of a Java class with its arguments and hands a value passed to setX back to getX or getIsX of
// the same class; and the China Mobile billing SDK's Unity class CmBillingAndroid (global
// namespace), which answers every billing unpaid unless a test sets Pays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string _className;

        public AndroidJavaClass(string className) { _className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(methodName, args);
            if (methodName.StartsWith("set") && args.Length == 1) values[_className + "." + methodName.Substring(3)] = args[0];
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            string property = methodName.StartsWith("getIs") ? methodName.Substring(5) : methodName.StartsWith("get") ? methodName.Substring(3) : null;
            return property != null && values.TryGetValue(_className + "." + property, out object value) ? (T)value : default(T);
        }

        private void Print(string methodName, object[] args) =>
            Console.WriteLine("Java " + _className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is bool b ? (b ? "true" : "false") : a)) + ")");
    }
}

public class CmBillingAndroid
{
    public static CmBillingAndroid Instance { get; internal set; } = new CmBillingAndroid();

    /// <summary>Whether billing answers paid ("|1"); false answers unpaid ("|2"). Only a test sets it.</summary>
    public bool Pays;

    public bool MusicEnabled = true;

    private readonly HashSet<string> _activated = new HashSet<string>();

    public void InitializeApp() => Debug.Log("CmBillingAndroid: InitializeApp");

    public bool GetActivateFlag(string billingIndex) => _activated.Contains(billingIndex);

    public bool IsMusicEnabled() => MusicEnabled;

    public void ShowMoreGames() => Debug.Log("CmBillingAndroid: the more-games screen opens");

    public void ExitWithUI() => Debug.Log("CmBillingAndroid: the exit screen opens");

    /// <summary>Answers "billingIndex|1" or "|2" to the callback object; a paid billing that isn't repeated activates the index.</summary>
    public void DoBilling(bool showUI, bool isRepeated, string billingIndex, string cpParam, string callbackObject, string callbackMethod)
    {
        Debug.Log("CmBillingAndroid: billing " + billingIndex + " order " + cpParam + (Pays ? ": paid" : ": unpaid"));
        if (Pays && !isRepeated) _activated.Add(billingIndex);
        GameObject.Find(callbackObject).SendMessage(callbackMethod, billingIndex + (Pays ? "|1" : "|2"));
    }
}
