/*
 * Cubic Bezier curve from st to en, shaped by ctrl1 and ctrl2. It gives position and derivative
 * for t in 0..1 and draws a gizmo with red handles, a white 20-segment curve and a blue tangent at
 * t.
 */
using UnityEngine;

/// <summary>
/// Bezier
/// </summary>
[System.Serializable]
public class CubicBez
{
    public Vector3 st;
    public Vector3 en;
    public Vector3 ctrl1;
    public Vector3 ctrl2;

    public CubicBez(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2)
    {
        this.st = st;
        this.en = en;
        this.ctrl1 = ctrl1;
        this.ctrl2 = ctrl2;
    }

    public Vector3 Interp(float t)
    {
        float _t = 1 - t;
        return _t * _t * _t * st + 3 * _t * _t * t * ctrl1 + 3 * _t * t * t * ctrl2 + t * t * t * en;
    }

    public Vector3 Velocity(float t)
    {
        // Expanded derivative of Interp. At t 0 it is 3·(ctrl1 − st), and at t 1 it is 3·(en −
        // ctrl2).
        return (-3 * st + 9 * ctrl1 - 9 * ctrl2 + 3 * en) * t * t + (6 * st - 12 * ctrl1 + 6 * ctrl2) * t - 3 * st + 3 * ctrl1;
    }

    public void GizmoDraw(float t)
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(st, ctrl1);
        Gizmos.DrawLine(ctrl2, en);
        Gizmos.color = Color.white;
        Vector3 pos = this.st;
        for (int i = 1; i <= 20; ++i)
        {
            float t01 = i / 20.0f;
            Vector3 newPos = Interp(t01);
            Gizmos.DrawLine(newPos, pos);

            pos = newPos;
        }
        Gizmos.color = Color.blue;
        var pos2 = Interp(t);
        Gizmos.DrawLine(pos2, pos2 + Velocity(t));      
    }
}
