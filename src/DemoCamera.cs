/*
 * Shifts this object by move, along its own local axes, every frame.
 */
using UnityEngine;

public class DemoCamera : MonoBehaviour
{
    public Vector3 move = Vector3.zero;

    void Update()
    {
        transform.Translate(move);
    }
}
