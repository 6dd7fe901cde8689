// Stand-in for UnityEngine: 2D colliders (Box, Circle, Polygon) with bounds and OverlapPoint.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        public abstract bool OverlapPoint(Vector2 point);

        internal static Bounds BoundsOf(Vector3[] points, float z)
        {
            float minX = points[0].x, minY = points[0].y, maxX = minX, maxY = minY;
            foreach (Vector3 p in points)
            {
                minX = System.Math.Min(minX, p.x);
                minY = System.Math.Min(minY, p.y);
                maxX = System.Math.Max(maxX, p.x);
                maxY = System.Math.Max(maxY, p.y);
            }
            return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, z), new Vector3(maxX - minX, maxY - minY, 0f));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        private Vector3[] Corners()
        {
            Vector2 h = size * 0.5f;
            return new[]
            {
                transform.TransformPoint(new Vector3(offset.x - h.x, offset.y - h.y, 0f)),
                transform.TransformPoint(new Vector3(offset.x + h.x, offset.y - h.y, 0f)),
                transform.TransformPoint(new Vector3(offset.x + h.x, offset.y + h.y, 0f)),
                transform.TransformPoint(new Vector3(offset.x - h.x, offset.y + h.y, 0f))
            };
        }

        public override Bounds bounds
        {
            get { return BoundsOf(Corners(), transform.position.z); }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            // Tests the rectangle alone, while Unity's BoxCollider2D also has an edgeRadius that
            // widens the shape and is absent here.
            Vector3 local = transform.InverseTransformPoint(point) - (Vector3)offset;
            return System.Math.Abs(local.x) <= size.x * 0.5f && System.Math.Abs(local.y) <= size.y * 0.5f;
        }
    }
}
