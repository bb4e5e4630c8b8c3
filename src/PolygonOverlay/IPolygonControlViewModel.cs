/*
 * Declares one overlay polygon as a view model: its points, visibility, motion flag and a
 * read-only Geometry, a Scale with separate width and height factors, and events for changes and
 * point limits.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Axis.Controls.PolygonOverlay {
    /// <summary>   One polygon of the overlay, in window pixels. </summary>
    public interface IPolygonControlViewModel {
        event EventHandler PolygonChanged;
        event EventHandler ReachedMinPointLimit;
        event EventHandler ReachedMaxPointLimit;

        PointCollection Polygon { get; set; }

        Visibility PolygonVisibility { get; set; }

        bool IsMotionTriggered { get; set; }

        Geometry Geometry { get; }

        void Scale(double widthScale, double heightScale);
    }
}
