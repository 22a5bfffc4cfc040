/*
 * Checks the Extensions helpers against values worked out by hand. It covers colour alpha, layer
 * masks, animator parameters by name or hash, hierarchy paths, ancestor component search, 2D
 * vector rotation and projection, segment intersection, and the lines printed by Draw. Vector
 * results go through Near to absorb floating-point rounding.
 */
using System;
using TORRIREX.Utils;
using UnityEngine;
using Xunit;

namespace TORRIREX.Utils.Tests
{
    public class ExtensionsTests
    {
        static void Near(float x, float y, Vector2 v)
        {
            // With precision 4, xUnit rounds both values to four decimal places before comparing
            // them.
            Assert.Equal(x, v.x, 4);
            Assert.Equal(y, v.y, 4);
        }

        [Fact]
        public void ColourLayerAnimatorAndHierarchyHelpers()
        {
            World.NewScene();
            var faded = new Color(1f, 0.5f, 0.25f, 1f).withAlpha(0.5f);
            Assert.Equal((1f, 0.5f, 0.25f, 0.5f), (faded.r, faded.g, faded.b, faded.a));

            // Bits 3 and 5 are set; root goes on layer 5 so that the GameObject overload is
            // checked against a set bit.
            LayerMask mask = (1 << 3) | (1 << 5);
            var root = new GameObject("Root") { layer = 5 };
            Assert.True(mask.ContainsLayer(3));
            Assert.False(mask.ContainsLayer(4));
            Assert.True(mask.ContainsLayer(root));

            var animator = root.AddComponent<Animator>();
            animator.hostParameters.Add(new AnimatorControllerParameter { name = "Speed" });
            Assert.True(animator.HasParameter("Speed"));
            // The hash overload matches because nameHash is StringToHash of the name, the same
            // FNV-1a value passed here.
            Assert.True(animator.HasParameter(Animator.StringToHash("Speed")));
            Assert.False(animator.HasParameter("Jump"));

            var child = new GameObject("Child");
            var leaf = new GameObject("Leaf");
            child.transform.SetParent(root.transform, false);
            leaf.transform.SetParent(child.transform, false);
            Assert.Equal("Root/Child/Leaf", leaf.GetPath());
            // A null GameObject gives an empty path rather than an exception.
            Assert.Equal("", ((GameObject)null).GetPath());

            var leafCollider = leaf.AddComponent<Collider2D>();
            var rootCollider = root.AddComponent<Collider2D>();
            // The search includes the object itself: leaf finds its own collider, child has none
            // and finds root's, and a type no object carries gives null.
            Assert.Same(leafCollider, leaf.FindComponentInAncestors<Collider2D>());
            Assert.Same(rootCollider, child.FindComponentInAncestors<Collider2D>());
            Assert.Null(child.FindComponentInAncestors<PooledPrefab>());
        }

        [Fact]
        public void Vector2Helpers()
        {
            var right = new Vector2(1f, 0f);
            var along = new Vector2(3f, 4f);
            var against = new Vector2(-3f, 4f);

            // Rotating (3,4) by 90 degrees counter-clockwise gives (-4,3).
            Near(-4f, 3f, along.Rotate(90f));
            // Measured against right: the both-directions kill drops x whatever its sign, while
            // the one-direction kill and get act only on a positive x, so against's -3 survives
            // the kill and vanishes from get.
            Near(0f, 4f, against.killMagnitudeInBothDirections(right));
            Near(0f, 4f, along.killMagnitudeInOneDirection(right));
            Near(-3f, 4f, against.killMagnitudeInOneDirection(right));
            Near(3f, 0f, along.getMagnitudeInOneDirection(right));
            Near(0f, 0f, against.getMagnitudeInOneDirection(right));
            Near(-3f, 0f, against.getMagnitudeInBothDirection(right));

            bool found;
            // The diagonals of the square (0,0) to (2,2) cross at (1,1); the parallel lines y=0
            // and y=1 give found false and the zero point.
            Near(1f, 1f, Extensions.GetIntersectionPointCoordinates(new Vector2(0f, 0f), new Vector2(2f, 2f), new Vector2(0f, 2f), new Vector2(2f, 0f), out found));
            Assert.True(found);
            Near(0f, 0f, Extensions.GetIntersectionPointCoordinates(new Vector2(0f, 0f), right, new Vector2(0f, 1f), new Vector2(1f, 1f), out found));
            Assert.False(found);
        }

        [Fact]
        public void DrawDrawsTheVectorAndItsArrowHead()
        {
            var red = new Color(1f, 0f, 0f, 1f);

            // plain runs from (1,1) to (3,1) for 0.5 s with no arrowhead; arrow's vector is scaled
            // by 2, and its head strokes go back 0.35 from the tip (2,0) and 0.20 to each side.
            var plain = World.Output(() => new Vector2(2f, 0f).Draw(new Vector2(1f, 1f), red, 1f, 0.5f, false));
            var arrow = World.Output(() => new Vector2(1f, 0f).Draw(Vector2.zero, red, 2f));

            Assert.Equal("DrawLine (1.00, 1.00, 0.00) -> (3.00, 1.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000) 0.5s", plain.Trim());
            Assert.Equal(new[]
            {
                "DrawLine (0.00, 0.00, 0.00) -> (2.00, 0.00, 0.00) RGBA(1.000, 0.000, 0.000, 1.000) 0s",
                "DrawLine (2.00, 0.00, 0.00) -> (1.65, -0.20, 0.00) RGBA(1.000, 0.000, 0.000, 1.000) 0s",
                "DrawLine (2.00, 0.00, 0.00) -> (1.65, 0.20, 0.00) RGBA(1.000, 0.000, 0.000, 1.000) 0s",
            }, arrow.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
