using UnityEngine;

namespace Telbevex.VertexPainter
{
    /// <summary>
    /// The painted mesh: verteces holds its triangles' corners, three per triangle, once
    /// isLoadedMeshData is set.
    /// </summary>
    public class VertexPainter : MonoBehaviour, IPainting
    {
        public MeshFilter meshFilter;
        public bool isLoadedMeshData;
        public Vector3[] verteces;

        private ModifyInfo _modifyInfo;
        public ModifyInfo modifyInfo
        {
            get
            {
                if (_modifyInfo == null)
                    _modifyInfo = new ModifyInfo(this, transform);
                return _modifyInfo;
            }
        }
    }
}
