using UnityEngine;
using UnityEngine.EventSystems;

public class Cam_Input : MonoBehaviour, IPointerClickHandler
{
    //#21598 - 3D 터치 x,y 를 이벤트에서 가져와 사용.
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerPress != gameObject) { return; }
        CameraManager.Instance.On3DTouch(eventData.position);
    }
}
