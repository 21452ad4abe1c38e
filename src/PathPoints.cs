/*
 * A start/goal pair with an optional list of path corners, used as the cache entry in LevelPath.
 * Equality and hashing look only at the two endpoints, so a bare pair can find a stored entry that
 * holds a full path. The path length is summed on first request and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PathPoints : IEquatable<PathPoints>
{
    public Vector3 start;
    public Vector3 goal;

    public List<Vector3> path;

    private float pathLength;

    public PathPoints()
    {
    }

    public PathPoints(Vector3 start, Vector3 goal, List<Vector3> path = null)
    {
        this.start = start;
        this.goal = goal;
        this.path = path;
    }

    public PathPoints(PathPoints other)
    {
        start = other.start;
        goal = other.goal;
        // The copy shares the same list object, so changes to one path list show in both.
        path = other.path;
    }

    public bool Equals(PathPoints other)
    {
        return start == other.start && goal == other.goal;
    }

    public override int GetHashCode()
    {
        // XOR makes the hash of (a, b) equal that of (b, a), but Equals still tells them apart.
        return start.GetHashCode() ^ goal.GetHashCode();
    }

    public static bool Find(PathPoints a, PathPoints b)
    {
        return a.Equals(b);
    }

    public override string ToString()
    {
        return "[" + start + ", " + goal + "]";
    }

    public float GetPathLength()
    {
        // A cached length of 0 (empty, single-point or degenerate path) is recomputed on every
        // call.
        if (pathLength > 0)
            return pathLength;

        pathLength = 0;
        if (path.Count<2)
            return pathLength;
        // Sums the distances between consecutive corners, e.g. (0,0,0)→(3,4,0)→(3,4,12) gives 5 +
        // 12 = 17.
        for (int i = 0, l = path.Count - 1; i < l; i++)
            pathLength += Vector3.Distance(path[i], path[i + 1]);
        return pathLength;
    }
}
