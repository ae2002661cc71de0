/*
 * On a left mouse press, casts a ray from the main camera through the cursor. If it hits a
 * collider, the object moves there and SetTarget is sent with its transform to setTargetOn, if one
 * is assigned.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    // Offset along the surface normal: on flat ground with normal (0,1,0) and
                    // surfaceOffset 1.5, the object sits 1.5 units above the hit point.
                    transform.position = hit.point + hit.normal*surfaceOffset;
                    if (setTargetOn)
                    {
                        setTargetOn.SendMessage("SetTarget", transform);
                    }
                }
            }
        }
    }
}
