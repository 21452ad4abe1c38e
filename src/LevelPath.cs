/*
 * Supplies the waypoint lists that units follow. Ground paths are computed on the NavMesh with
 * endpoints snapped to the "Road" area. Air paths are sampled along a quadratic Bezier curve. Both
 * kinds can be stored in serialized caches keyed by start/goal pairs, and lookups scan the list
 * with PathPoints equality. On a miss, ground lookups compute a fresh path without caching it,
 * while air lookups return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelPath : MonoSingleton<LevelPath>
{
    public bool editorDebugInfo = false;

    [SerializeField]
    public List<PathPoints> cachedPaths = new List<PathPoints>();

    [SerializeField]
    public List<PathPoints> cachedAirPaths = new List<PathPoints>();


    /// <summary>
    /// Search radius, in world units, for snapping start and goal onto the nearest Road NavMesh
    /// point.
    /// </summary>
    private static float MaxSamplePositionDistance = 100f;

    public void Clear()
    {
        cachedPaths.Clear();
        cachedAirPaths.Clear();
    }

    public float GetPathLength(Vector3 start, Vector3 goal)
    {
        var p0 = new PathPoints(start, goal);
        foreach (var p in cachedPaths)
        {
            if (p.Equals(p0))
                return p.GetPathLength();
        }
        // Only cached paths have a length here; an uncached pair gives 0 rather than being
        // computed.
        return 0;
    }

    public List<Vector3> GetPath(Vector3 start, Vector3 goal)
    {
        var p0 = new PathPoints(start, goal);
        foreach (var p in cachedPaths)
        {
            if (p.Equals(p0))
                return p.path;
        }
        // The fallback result is returned but not added to cachedPaths, so repeated misses
        // recompute each time.
        return CalculatePath(start, goal);
    }

    public List<Vector3> GetAirPath(Vector3 start, Vector3 goal)
    {
        var p0 = new PathPoints(start, goal);
        foreach (var p in cachedAirPaths)
        {
            if (p.Equals(p0))
                return p.path;
        }
        return null;
    }

    public void AddCachedPath(Vector3 start, Vector3 goal)
    {
        var path = CalculatePath(start, goal);
        // An empty corner list is not cached. List.Contains uses PathPoints' IEquatable equality,
        // so a second entry for the same start/goal is skipped.
        if (path.Count > 0 && !cachedPaths.Contains(new PathPoints(start, goal)))
        {
            var pp = new PathPoints(start, goal, path);
            cachedPaths.Add(pp);
        }
    }
    public void AddCachedAirPath(CurvePath curve)
    {
        var path = CalculateAirPath(curve);
        Vector3 start =curve.begin.transform.position;
        Vector3 goal = curve.end.transform.position;
        if (path.Count > 0 && !cachedAirPaths.Contains(new PathPoints(start, goal)))
        {
            var pp = new PathPoints(start, goal, path);
            cachedAirPaths.Add(pp);
        }
    }

    public List<Vector3> CalculatePath(Vector3 start, Vector3 goal)
    {
        NavMeshHit navMeshHit0, navMeshHit1;
        NavMeshPath path = new NavMeshPath();
        NavMesh.SamplePosition(start, out navMeshHit0, MaxSamplePositionDistance, 1 << NavMesh.GetNavMeshLayerFromName("Road"));
        NavMesh.SamplePosition(goal, out navMeshHit1, MaxSamplePositionDistance, 1 << NavMesh.GetNavMeshLayerFromName("Road"));
        // The area mask -1 allows every NavMesh area for the route itself; only the endpoints were
        // restricted to Road.
        NavMesh.CalculatePath(navMeshHit0.position, navMeshHit1.position, -1, path);
        return new List<Vector3>(path.corners);
    }
    public List<Vector3> CalculateAirPath(CurvePath curve)
    {
        QuadBez QB=new QuadBez(curve.begin.transform.position,curve.end.transform.position,curve.transform.position);
        List<Vector3> path = new List<Vector3>();
        var previousPoint = curve.begin.transform.position;
		// Each pass stores the point from the previous pass. The list ends up with 21 entries: the
		// curve's begin position, then the curve at t = 0.05, 0.10 … 1.00. The point computed on
		// the last pass (t = 1.05) is never added.
		for (int i = 1; i <= 20+1; i++) {
			float t = i / 20f;
			Vector3 point = QB.Interp (t);
            path.Add(previousPoint);
            
            previousPoint = point;
        }
        return path;
    }
}
