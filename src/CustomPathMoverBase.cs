using UnityEngine;

/// <summary>
/// Base of the movers of animals and flying objects. Several movers may sit on one object; the
/// enabled one is the active mover (see CustomStateMachineUpdater).
/// </summary>
public abstract class CustomPathMoverBase : MonoBehaviour
{
    // World units per second.
    public float speed = 1f;

    private Transform _tr;
    public Transform TR
    {
        get
        {
            if (_tr == null)
                _tr = transform;
            return _tr;
        }
    }

    public virtual void ChangeSpeed(float speed)
    {
        this.speed = speed;
    }

    public abstract void StartMove(bool first);

    /// <summary>
    /// Turns the object to look along dir on the ground plane.
    /// </summary>
    protected void Face(Vector3 dir)
    {
        if (dir.x * dir.x + dir.z * dir.z < 0.000001f)
            return;

        float y = (float)(System.Math.Atan2(dir.x, dir.z) * 180.0 / System.Math.PI);
        TR.localEulerAngles = new Vector3(0f, y, 0f);
    }
}
