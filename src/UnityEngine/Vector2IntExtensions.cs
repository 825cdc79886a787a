/*
 * Returns the four orthogonal neighbours of a grid coordinate, in order +x, -x, +y, -y, without
 * bounds checks.
 */
namespace UnityEngine
{
    public static class Vector2IntExtensions
    {
        public static Vector2Int[] ToNeigbours(this Vector2Int v)
        {
            return new Vector2Int[]
            {
                new Vector2Int(v.x+1, v.y),
                new Vector2Int(v.x-1, v.y),
                new Vector2Int(v.x, v.y+1),
                new Vector2Int(v.x, v.y-1)
            };
        }
    }
}
