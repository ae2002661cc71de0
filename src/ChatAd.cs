/*
 * Tapping this object shows an interstitial ad through the ad manager, then destroys the object so
 * the entry disappears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ChatAd : MonoBehaviour, IPointerDownHandler {

    bool isFirst = false;


    void Update ()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ADManager.GET.ShowInterstitialAD();
        Destroy(this.gameObject);
    }

    private void OnEnable()
    {
        isFirst = false;
    }

}
