/*
 * Holds a touch counter and an enumeration with one interstitial ad type.
 */
using UnityEngine;

public class EscapeData
{
    public int touch = 0;

    public enum TYPE
    {
        Interstitial_ad = 0,
    }
}
