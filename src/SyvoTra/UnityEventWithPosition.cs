using UnityEngine;

using UnityEngine.Events;

namespace SyvoTra {

    /// <summary>
    /// A simple Unity event which passes a Vector3 position.
    /// </summary>
    [System.Serializable]
    public class UnityEventWithPosition : UnityEvent<Vector3> { }

}
