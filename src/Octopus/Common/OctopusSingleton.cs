using UnityEngine;

namespace Octopus.Common
{
    /// <summary>
    ///   The singleton of the Octopus plug-in wrappers.
    /// </summary>
    public class OctopusSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
    }
}
