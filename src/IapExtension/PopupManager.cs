/*
 * Loads popup prefabs from Resources and returns the requested PopupBase component from the new
 * instance. Callers choose between a throwaway copy and a shared one. Shared popups are cached per
 * type under a lock, start out inactive and, if they have no parent, are placed under the first
 * UIRoot in the scene. Both paths log a warning and return null when the prefab or its component
 * cannot be found.
 */
using UnityEngine;

namespace IapExtension
{
    public class PopupManager : Singleton<PopupManager>
    {
        /// <summary>
        /// Guards _popupDict so that a lookup and the insert that follows a miss happen as one
        /// step.
        /// </summary>
        private readonly object _updatePopupDictLock = new object();

        /// <summary>
        /// Keyed by the "IAP-" type name, such as "IAP-ExitPopup". It holds only popups created
        /// through the useExisting path, one per popup type.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, GameObject> _popupDict =
            new System.Collections.Generic.Dictionary<string, GameObject>();


        public T GetPopup<T>(bool useExisting) where T : PopupBase
        {
            // For T = MessagePopup this gives "IAP-MessagePopup", which serves as both the cache
            // key and the prefab name under Constants.PATH_POPUPS.
            string popupTypeName = "IAP-" + typeof(T).Name;
            string prefabPath = Constants.PATH_POPUPS + popupTypeName;

            // No singleton required; new object never goes in the dictionary.
            if (!useExisting)
            {
                // Each call here makes a new copy, which is neither deactivated nor reparented,
                // and the caller owns its lifetime.
                GameObject popup = InternalGetPopup(prefabPath);
                if (popup == null)
                {
                    Debug.LogWarning("Could not load ShopChargePopup prefab: " + prefabPath);
                    return null;
                }
                T popupComponent = popup.GetComponent<T>();
                if (popupComponent == null)
                {
                    Debug.LogWarning("The popup component is missing core component. PrefabPath = " + prefabPath);
                    return null;
                }
                return popupComponent;
            }
            // use singleton object
            else
            {
                lock (_updatePopupDictLock)
                {
                    GameObject popup;
                    T popupComponent;

                    if (_popupDict.TryGetValue(popupTypeName, out popup))
                    {
                        popupComponent = popup.GetComponent<T>();
                    }
                    else
                    {
                        popup = InternalGetPopup(prefabPath);
                        if (popup == null)
                        {
                            Debug.LogWarning("Could not load ShopChargePopup prefab: " + prefabPath);
                            return null;
                        }
                        // New cached popups start inactive, so callers such as ShopChargeManager
                        // decide when to show them.
                        NGUITools.SetActive(popup, false);
                        popupComponent = popup.GetComponent<T>();
                        if (popupComponent == null)
                        {
                            Debug.LogWarning("The popup component is missing core component. PrefabPath = " + prefabPath);
                            return null;
                        }
                        // Stored only after the component check passes, so a prefab lacking T is
                        // loaded again on the next call instead of being cached.
                        _popupDict[popupTypeName] = popup;
                    }

                    // Be sure to parent the popup to be a child of UIRoot anchor, or else the popup be
                    // won't correctly displayed.
                    if (popup.transform.parent == null)
                    {
                        UIRoot uiRoot = (UIRoot.list.Count > 0) ? UIRoot.list[0] : null;
                        if (uiRoot == null)
                        {
                            // ERROR: need to have UIRoot.
                            Debug.LogWarning("No UIRoot found in the scene. Popup positioning may be incorrect.");
                        }
                        else
                        {
                            // Assigning Transform.parent keeps the world position and rewrites the
                            // local values. They are saved first and restored after reparenting,
                            // so the prefab's layout holds relative to UIRoot.
                            Vector3 localPosition = popup.transform.localPosition;
                            Quaternion localRotation = popup.transform.localRotation;
                            Vector3 localScale = popup.transform.localScale;

                            popup.transform.parent = uiRoot.gameObject.transform;
                            popup.transform.localPosition = localPosition;
                            popup.transform.localRotation = localRotation;
                            popup.transform.localScale = localScale;
                        }
                    }

                    return popupComponent;
                }
            }
        }

        private GameObject InternalGetPopup(string prefabPath)
        {
            // Resources.Load yields null for a missing path, and both callers turn that into a
            // warning and a null result.
            GameObject prefab = Resources.Load(prefabPath) as GameObject;
            if (prefab == null)
            {
                return null;
            }
            return Instantiate(prefab) as GameObject;
        }
    }
}
