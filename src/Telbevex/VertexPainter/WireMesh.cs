/*
 * When active, draws the painter's shared mesh as a colored wire gizmo at the target's position,
 * rotation and local scale. Gizmos draw only inside a gizmo callback.
 */
using UnityEngine;

namespace Telbevex.VertexPainter
{
    [System.Serializable]
    public class WireMesh
    {
        public bool active;
        public Color color = new Color(0f, 0f, 1f, 1f);

        public WireMesh() { }

        public void Do(IPainting obj)
        {
            if (active)
            {
                var trans = obj.modifyInfo.transform;
                Gizmos.color = color;
                Gizmos.DrawWireMesh(obj.modifyInfo.vertexPainter.meshFilter.sharedMesh,
                    trans.position,
                     trans.rotation,
                     trans.localScale);
                
            }
        }
    }
}
