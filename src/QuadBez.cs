/*
 * Quadratic Bezier curve from st to en, pulled toward ctrl, with position, derivative and gizmo
 * drawing. Interp takes t from 0 at st to 1 at en. GizmoDraw approximates the curve with 20
 * straight segments and must be called from a gizmo drawing callback.
 */
using UnityEngine;

/// <summary>
/// Quadratic Bezier
/// </summary>
[System.Serializable]
public class QuadBez
{
    public Vector3 st;
    public Vector3 en;
    public Vector3 ctrl;

    public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
    {
        this.st = st;
        this.en = en;
        this.ctrl = ctrl;
    }

    public Vector3 Interp(float t)
    {
        float _t = 1 - t;
        // For t 0.5 this gives 0.25·st + 0.5·ctrl + 0.25·en.
        return _t * _t * st + 2 * _t * t * ctrl + t * t * en;
    }

    public Vector3 Velocity(float t)
    {
        // Derivative of Interp with respect to t. At t 0 it is 2·(ctrl − st), and at t 1 it is
        // 2·(en − ctrl).
        return (2 * st - 4 * ctrl + 2 * en) * t + 2 * ctrl - 2 * st;
    }

    public void GizmoDraw(float t, Color curveColor, Color controlColor)
    {
        Gizmos.color = controlColor;
        Gizmos.DrawLine(st, ctrl);
        Gizmos.DrawLine(ctrl, en);
        Gizmos.color = curveColor;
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
        // The blue tangent's length equals the velocity's magnitude, not a fixed size.
        Gizmos.DrawLine(pos2, pos2 + Velocity(t));
    }

    public void GizmoDraw(Color curveColor, Color controlColor)
    {
        Gizmos.color = controlColor;
        Gizmos.DrawLine(st, ctrl);
        Gizmos.DrawLine(ctrl, en);
        Gizmos.color = curveColor;
        Vector3 pos = this.st;
        for (int i = 1; i <= 20; ++i)
        {
            float t01 = i / 20.0f;
            Vector3 newPos = Interp(t01);
            Gizmos.DrawLine(newPos, pos);

            pos = newPos;
        }
    }
}
