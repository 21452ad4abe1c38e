/*
 * Catmull-Rom spline through a copied point array. The first and last points only shape the ends,
 * so the curve runs from pts[1] to pts[n−2]. A global t in 0..1 is split evenly across the n−3
 * sections.
 */
using UnityEngine;

[System.Serializable]
public class CRSpline
{
    public Vector3[] pts;

    public CRSpline(params Vector3[] pts)
    {
        this.pts = new Vector3[pts.Length];
        System.Array.Copy(pts, this.pts, pts.Length);
    }

    public Vector3 Interp(float t)
    {
        // At least four points are needed. With six points there are three sections: t 0.5 gives
        // currPt 1 and u 0.5, while t 1 is clamped to section 2 with u 1 and returns pts[4].
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        return 0.5f *(
            (-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b
        );
    }

    public Vector3 Velocity(float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        // Derivative with respect to the local u, not the global t.
        return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u)
                + (2f * a - 5f * b + 4f * c - d) * u + 0.5f * c - 0.5f * a;
    }

    public void GizmoDraw(float t)
    {
        Gizmos.color = Color.white;
        // Drawing starts at Interp(0), which is pts[1], not pts[0].
        Vector3 pos = Interp(0f);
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
