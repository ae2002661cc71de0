/*
 * Finds which triangle of a painted mesh a world-space ray hits. RayCast moves the ray into the
 * object's local space and gives up early if the mesh bounds are missed. It then tests every
 * vertex triple with IntersectTriangle and keeps the nearest hit. The returned triangleIndex is
 * the index of that triangle's first vertex.
 */
using UnityEngine;

namespace Telbevex.VertexPainter
{
    [System.Serializable]
    public class ModifyInfo
    {
        public Transform transform;
        public VertexPainter vertexPainter;

        public ModifyInfo(VertexPainter vertexPainter, Transform transform)
        {
            this.transform = transform;
            this.vertexPainter = vertexPainter;
        }

        /// <summary>
        /// Returns false, with triangleIndex 0 and distance float.MaxValue, when there is no
        /// painter, mesh, loaded data or hit. On a hit, distance is measured in world units from
        /// the ray origin.
        /// </summary>
        public bool RayCast(Ray ray, out int triangleIndex, out float distance)
        {
            triangleIndex = 0;
            distance = float.MaxValue;
            if (vertexPainter == null)
            {
                return false;
            }
            if (vertexPainter.meshFilter.sharedMesh == null)
            {
                return false;
            }
            if (!vertexPainter.isLoadedMeshData)
            {
                return false;
            }


            Ray localRay = new Ray(transform.InverseTransformPoint(ray.origin),
                transform.InverseTransformDirection(ray.direction));
            if (!vertexPainter.meshFilter.sharedMesh.bounds.IntersectRay(localRay))
            {
                return false;
            }


            bool hit = false;
            float minDist = float.MaxValue;
            // The vertex array holds three entries per triangle, so its length must be a multiple
            // of three or the last reads go out of range.
            for (int i = 0; i < vertexPainter.verteces.Length; i += 3)
            {
                Vector3 p1 = vertexPainter.verteces[i];
                Vector3 p2 = vertexPainter.verteces[i + 1];
                Vector3 p3 = vertexPainter.verteces[i + 2];
                if (IntersectTriangle(p1, p2, p3,localRay))
                {
                    // The triangle test only says whether the ray hits; the plane raycast supplies
                    // the distance used to pick the nearest triangle.
                    Plane plane = new Plane(p1, p2, p3);

                    float dist = 0;
                    if (plane.Raycast(localRay, out dist))
                    {
                        if (dist < minDist)
                        {
                            minDist = dist;
                            triangleIndex = i;
                            hit = true;
                        }
                    }
                }
            }

            // minDist is in local units, so the hit point is moved back to world space before
            // measuring.
            if (hit) distance = Vector3.Distance(transform.TransformPoint(localRay.GetPoint(minDist)), ray.origin);
            return hit;
        }

        /// <summary>
        /// Möller–Trumbore test. A det near zero means the ray runs parallel to the triangle. The
        /// hit counts only if u ≥ 0, v ≥ 0, u + v ≤ 1 and the distance along the ray is positive.
        /// Both windings are accepted because det may be negative.
        /// </summary>
        static bool IntersectTriangle(Vector3 p1, Vector3 p2, Vector3 p3, Ray ray)
        {
            Vector3 E1 = p2 - p1;
            Vector3 E2 = p3 - p1;
            Vector3 P = Vector3.Cross(ray.direction, E2);
            Vector3 T, Q;

            var det =  Vector3.Dot(E1, P);

            if (det > -Mathf.Epsilon && det < Mathf.Epsilon)
            {
                return false;
            }

            float invDet = 1.0f / det;

            T = ray.origin - p1;

            float u = (Vector3.Dot(T, P) )* invDet;
            if (u < 0 || u > 1) { return false; }

            Q = Vector3.Cross(T, E1);
            float v = ( Vector3.Dot(ray.direction, Q) )* invDet;

            if (v < 0 || u + v > 1) { return false; }

            if ( (Vector3.Dot(E2, Q) *invDet) > Mathf.Epsilon) { return true; }
            else { return false; }
        }
    }
}
