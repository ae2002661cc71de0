/*
 * Declares a MonoBehaviour whose Awake method is empty.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class OptionManager : MonoBehaviour
{

    void Awake()
    {

    }
}
