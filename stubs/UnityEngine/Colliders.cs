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

        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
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
            Vector3 local = transform.InverseTransformPoint(point) - (Vector3)offset;
            return System.Math.Abs(local.x) <= size.x * 0.5f && System.Math.Abs(local.y) <= size.y * 0.5f;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float d = WorldRadius * 2f;
                return new Bounds(transform.TransformPoint(offset), new Vector3(d, d, 0f));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 c = transform.TransformPoint(offset);
            float dx = point.x - c.x;
            float dy = point.y - c.y;
            return dx * dx + dy * dy <= WorldRadius * WorldRadius;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        private Vector3[] WorldPoints()
        {
            var result = new Vector3[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = transform.TransformPoint(points[i] + offset);
            }
            return result;
        }

        public override Bounds bounds
        {
            get { return BoundsOf(WorldPoints(), transform.position.z); }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3[] world = WorldPoints();
            var poly = new Vector2[world.Length];
            for (int i = 0; i < world.Length; i++)
            {
                poly[i] = world[i];
            }
            return Inside(poly, point);
        }
    }
}
