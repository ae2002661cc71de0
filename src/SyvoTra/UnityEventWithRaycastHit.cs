using UnityEngine;

using UnityEngine.Events;

namespace SyvoTra {

    /// <summary>
    /// A simple Unity event which passes a RaycastHit as a parameter.
    /// </summary>
    [System.Serializable]
    public class UnityEventWithRaycastHit : UnityEvent<RaycastHit> { }

    /// <summary>
    /// Same idea as the 3D version of this class, but for 2D game objects.
    /// </summary>
    [System.Serializable]
    public class UnityEventWithRaycastHit2D : UnityEvent<RaycastHit2D> { }

}
