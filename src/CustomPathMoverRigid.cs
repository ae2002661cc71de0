using UnityEngine;

/// <summary>
/// Free movement without a path (used while the animals are out of their land, e.g. in AR): the
/// object walks straight ahead and turns back when it gets range away from where it started.
/// </summary>
public class CustomPathMoverRigid : CustomPathMoverBase
{
    public float range = 1f;

    private Vector3 anchor;
    private bool moving = false;

    public override void StartMove(bool first)
    {
        if (first || !moving)
            anchor = TR.localPosition;

        moving = true;
    }

    /// <summary>
    /// Hands the object back to its CustomPathMover, which walks it back onto a path.
    /// </summary>
    public void SwapToMover()
    {
        enabled = false;
        moving = false;

        CustomPathMover mover = GetComponent<CustomPathMover>();
        if (mover == null)
            mover = gameObject.AddComponent<CustomPathMover>();

        mover.enabled = true;
        mover.ChangeSpeed(speed);
        mover.StartMove(false);
    }

    void Update()
    {
        if (!moving || speed == 0f)
            return;

        double y = TR.localEulerAngles.y * System.Math.PI / 180.0;
        Vector3 dir = new Vector3((float)System.Math.Sin(y), 0f, (float)System.Math.Cos(y));
        TR.localPosition += dir * (speed * Time.deltaTime);

        if (Vector3.Distance(TR.localPosition, anchor) > range)
            Face(anchor - TR.localPosition);
    }
}
