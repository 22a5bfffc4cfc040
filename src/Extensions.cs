using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

namespace TORRIREX.Utils
{
    public static class Extensions
    {
        public static Color withAlpha(this Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        public static bool ContainsLayer(this LayerMask mask, int layer)
        {
            // True only when the layer's bit is already set, since OR-ing a set bit leaves the
            // mask unchanged. For mask 40 (layers 3 and 5), layer 4 gives 40 | 16 = 56, which is
            // not 40. C# uses only the low five bits of an int shift count, so layer 35 tests bit
            // 3.
            return (mask == (mask | (1 << layer)));
        }

        public static bool ContainsLayer(this LayerMask mask, GameObject go)
        {
            return mask.ContainsLayer(go.layer);
        }

        public static bool HasParameter(this Animator anim, int parameter)
        {
            var p = anim.parameters;
            for (int i = 0; i < p.Length; i++)
                if (p[i].nameHash == parameter)
                    return true;
            return false;
        }

        /// <summary>
        /// One builder is shared by every call and cleared at the start of each call, so GetPath
        /// must not run on two threads at once.
        /// </summary>
        static System.Text.StringBuilder pathBuilder = new StringBuilder(150);

        public static string GetPath(this GameObject gameObject)
        {
            pathBuilder.Clear();
            if (gameObject == null)
                return "";

            pathBuilder.Append(gameObject.name);
            for (var p = gameObject.transform.parent; p != null; p = p.parent)
            {
                // Each ancestor is inserted at the front, so the root comes first:
                // "Root/Child/Leaf".
                pathBuilder.Insert(0, "/");
                pathBuilder.Insert(0, p.name);
            }

            return pathBuilder.ToString();
        }

        public static bool HasParameter(this Animator anim, string parameter)
        {
            return anim.HasParameter(Animator.StringToHash(parameter));
        }

        public static T FindComponentInAncestors<T>(this GameObject anchor) where T : Component
        {
            T component = default;
            Transform parent = anchor.transform;
            bool found = false;

            // The search starts on the anchor itself, so the anchor's own component wins over any
            // ancestor's. The result is null when no object up to the root has one.
            while (!found && parent != null)
            {
                component = parent.gameObject.GetComponent<T>();
                found = component != null;
                parent = parent.transform.parent;
            }
            return component;
        }

        #region Vector2 Extensions

        /// <summary>
        /// Rotate Vector2 in 2D (So just Z axis not extended to vector3)
        /// </summary>
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            // Positive degrees turn counterclockwise: (3, 4) by 90 gives (-4, 3).
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);

            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }

        /// <summary>
        /// Takes out the component of this vector2 in the direction provided
        /// </summary>
        public static Vector2 killMagnitudeInBothDirections(this Vector2 v, Vector2 direction)
        {
            // Direction should be unit length. Otherwise the removed part is scaled by its squared
            // length: (3, 4) against (2, 0) gives (-9, 4), not (0, 4).
            return v - direction * Vector2.Dot(v, direction);
        }

        /// <summary>
        /// Takes out the component of this vector2 in the direction provided only if it is pointing in the same
        /// direction as the parameter direction
        /// </summary>
        public static Vector2 killMagnitudeInOneDirection(this Vector2 v, Vector2 direction)
        {
            var dot = Vector2.Dot(v, direction);
            // Only a part pointing along direction is removed. Against (1, 0), (3, 4) becomes (0,
            // 4) and (-3, 4) is left as is.
            return dot > 0 ? v - direction * dot : v;
        }

        /// <summary>
        /// Gets the component of this vector2 in the direction provided
        /// </summary>
        public static Vector2 getMagnitudeInOneDirection(this Vector2 v, Vector2 direction)
        {
            var dot = Vector2.Dot(v, direction);
            return dot > 0 ? direction * dot : Vector2.zero;
        }

        /// <summary>
        /// Gets the component of this vector2 in the direction provided
        /// </summary>
        public static Vector2 getMagnitudeInBothDirection(this Vector2 v, Vector2 direction)
        {
            return direction * Vector2.Dot(v, direction);
        }

        /// <summary>
        /// Draws the vector from position, scaled, with an arrow head at its tip when drawDirection is set
        /// </summary>
        public static void Draw(this Vector2 v, Vector2 position, Color color, float scale = 1, float duration = 0,bool drawDirection = true)
        {
            Vector2 tip = position + v * scale;
            Debug.DrawLine(position, tip, color, duration);

            if (drawDirection)
            {
                // The head strokes are 20% of the drawn length, turned 30 degrees each way. For
                // (1, 0) at scale 2 they end at (1.65, -0.2) and (1.65, 0.2).
                Vector2 back = v * (-0.2f * scale);
                Debug.DrawLine(tip, tip + back.Rotate(30), color, duration);
                Debug.DrawLine(tip, tip + back.Rotate(-30), color, duration);
            }
        }

        public static Vector2 GetIntersectionPointCoordinates(Vector2 A_p1, Vector2 A_p2, Vector2 B_p1, Vector2 B_p2, out bool found)
        {
            // Cross product of the two directions. Zero means the lines are parallel or collinear,
            // or a segment has zero length, so there is no single crossing point.
            float tmp = (B_p2.x - B_p1.x) * (A_p2.y - A_p1.y) - (B_p2.y - B_p1.y) * (A_p2.x - A_p1.x);

            if (tmp == 0)
            {
                // No solution!
                found = false;
                return Vector2.zero;
            }

            // Mu is the position along B, with 0 at B_p1 and 1 at B_p2. It is not limited to 0..1,
            // so this is where the infinite lines cross. For the diagonals of the square
            // (0,0)-(2,2), tmp is 8, mu is 0.5 and the point is (1, 1).
            float mu = ((A_p1.x - B_p1.x) * (A_p2.y - A_p1.y) - (A_p1.y - B_p1.y) * (A_p2.x - A_p1.x)) / tmp;

            found = true;
            return new Vector2(
                B_p1.x + (B_p2.x - B_p1.x) * mu,
                B_p1.y + (B_p2.y - B_p1.y) * mu
            );
        }



        #endregion
    }
}
