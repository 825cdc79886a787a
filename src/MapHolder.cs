/*
 * Owns the list of map points and the start point. On Start it labels every point reachable from
 * the start with its fewest edge steps from it. Points add themselves through AddPoint, and the
 * first one added becomes the start unless SetAsStart was called earlier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapHolder: MonoBehaviour
{
    public List<MapPoint> MapPoints;

    public MapPoint start;
    [SerializeField, HideInInspector]
    private bool startSet;

    public void SetAsStart(MapPoint point)
    {
        startSet = true;
        start = point;
    }

    public void AddPoint(MapPoint p)
    {
        MapPoints.Add(p);
        if (!startSet)
        {
            SetAsStart(p);
        }
    }

    private void Start()
    {
        DistanceSetting();
    }

    private void DistanceSetting()
    {
        // This is a breadth-first search: each queued pair holds the distance of the point it came
        // from and the neighbour reached. A point keeps the distance from its first visit, which
        // is its shortest, and points never reached keep their old value.
        var que = new Queue<(int, MapPoint)>();
        void AddToQue(MapPoint point)
        {
            foreach (var e in point.Edges)
            {
                que.Enqueue((point.distanceFromStart, e.FollowFrom(point)));
            }
        }

        var been = new HashSet<MapPoint>();
        been.Add(start);
        start.distanceFromStart = 0;
        AddToQue(start);

        while (que.Count > 0)
        {
            var head = que.Dequeue();
            if (!been.Contains(head.Item2))
            {
                been.Add(head.Item2);
                head.Item2.distanceFromStart = head.Item1 + 1;
                AddToQue(head.Item2);
            }
        }
    }
}
