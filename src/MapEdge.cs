/*
 * An undirected link between two map points. FollowFrom returns the point at the other end, and
 * equality ignores the order of the ends, which matches the order-independent hash sum.
 */
using System;
using UnityEngine;

[Serializable]
public class MapEdge
{
    [SerializeField]
    public MapPoint p1;
    [SerializeField]
    public MapPoint p2;

    public MapEdge(MapPoint p1, MapPoint p2)
    {
        this.p1 = p1;
        this.p2 = p2;
    }

    public MapPoint FollowFrom(MapPoint from)
    {
        // If from is not p1, p1 is returned, even when from is on neither end.
        return p1 != from ? p1 : p2;
    }

    public override bool Equals(object obj)
    {
        var o = (MapEdge)obj;
        return (p1 == o.p1 && p2 == o.p2) || (p2 == o.p1 && p1 == o.p2);
    }

    public override int GetHashCode()
    {
        return p1.GetHashCode() + p2.GetHashCode();
    }
}
