/*
 * Declares a serializable Unity event type whose listeners receive a Transform argument.
 */
using UnityEngine;

using UnityEngine.Events;


/// <summary>
/// A simple wrapper when we want to pass transform obects as arguemtns to Unity Events
/// </summary>
namespace SyvoTra {

    [System.Serializable]
    public class UnityEventWithTransform : UnityEvent<Transform> { }

}
