/*
 * Converts polygon points between window pixels and a normalized camera space that runs from -1 to
 * 1 with Y pointing up. It also tests whether a point lies in a band around one polygon edge. The
 * two list methods pass each point through the single-point transforms, which are inverses of each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Axis.Controls.PolygonOverlay
{
    public static class PolygonMath
    {
        /// <summary>
        /// Treats the edge as a band 2*halfEdgeWidth wide that starts at startPoint. The test point
        /// is split into a part along the edge and a part across it, using the angle between the
        /// two vectors.
        /// </summary>
        public static bool IsPointOnEdge(Point point, Point startPoint, Point endPoint, double halfEdgeWidth)
        {
            var edge = new Vector(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
            var test = new Vector(point.X - startPoint.X, point.Y - startPoint.Y);

            var angleRadians = Vector.AngleBetween(edge, test) * Math.PI / 180.0;
            // A point 90 degrees or more from the edge direction lies behind startPoint, so it is
            // rejected before the projection.
            if (Math.Abs(angleRadians) >= Math.PI / 2)
            {
                return false;
            }

            var distanceToEdge = Math.Sin(angleRadians) * test.Length;
            var distanceFromPoint = Math.Cos(angleRadians) * test.Length;

            // Example: edge (0,0)-(10,0), point (5,1), halfEdgeWidth 2. The across distance is 1,
            // which is below 2, and the along distance is 5, which is below 10, so the result is
            // true.
            return Math.Abs(distanceToEdge) < halfEdgeWidth && distanceFromPoint < edge.Length;
        }

        /// <summary>
        /// Clamps into the range 0 to maxValue: a negative value gives 0 and anything above
        /// maxValue gives maxValue.
        /// </summary>
        public static double GetValueWithinRange(double testValue, double maxValue)
        {
            return Math.Min(Math.Max(0.0, testValue), maxValue);
        }

        public static IList<Point> TransformToCameraCoordinates(IEnumerable<Point> points, double windowWidth, double windowHeight)
        {
            var transformedPolygon = new List<Point>();
            foreach (var point in points)
            {
                transformedPolygon.Add(TransformPointToCameraCoordinates(point, windowWidth, windowHeight));
            }
            return transformedPolygon;
        }

        public static PointCollection TransformToComputerWindowCoordinates(IEnumerable<Point> points, double windowWidth, double windowHeight)
        {
            PointCollection transformedPolygon = new PointCollection();
            foreach (var point in points)
            {
                transformedPolygon.Add(TransformPointToComputerWindowCoordinates(point, windowWidth, windowHeight));
            }
            return transformedPolygon;
        }

        public static Point TransformPointToCameraCoordinates(Point point, double windowWidth, double windowHeight)
        {
            // In a 200x100 window, pixel (50,25) gives x = 100/200 - 1 = -0.5 and y = -50/100 + 1
            // = 0.5. The top-left pixel maps to (-1,1).
            var cameraX = ((2 * point.X) / windowWidth) - 1;
            var cameraY = ((-2 * point.Y) / windowHeight) + 1;
            return new Point(cameraX, cameraY);
        }

        public static Point TransformPointToComputerWindowCoordinates(Point point, double windowWidth, double windowHeight)
        {
            // Reverses TransformPointToCameraCoordinates. In a 200x100 window, camera point
            // (-0.5,0.5) gives x = 200*0.5/2 = 50 and y = 100*(-0.5)/-2 = 25.
            var transformedX = windowWidth * (point.X + 1.0) / 2.0;
            var transformedY = windowHeight * (point.Y - 1.0) / -2.0;
            return new Point(transformedX, transformedY);
        }
    }
}
