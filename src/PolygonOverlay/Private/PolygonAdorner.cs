using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Axis.Core.Contracts;

namespace Axis.Controls.PolygonOverlay.Private {
    /// <summary>
    /// Shows one draggable thumb over a single vertex of the polygon. It stores only the index, so
    /// PointIndex must be kept in step whenever points are inserted or removed before it.
    /// </summary>
    public class PolygonAdorner : Adorner {
        #region constructor
        public PolygonAdorner(int index, Polygon polygon, ControlTemplate adornerTemplate)
            : base(polygon) {
            Parameter.RequiresNotNull(polygon, "polygon");
            Parameter.RequiresNotNull(adornerTemplate, "adornerTemplate");
            Parameter.Requires(polygon.Points.Count > 0, "polygon count");
            // The index is checked only here. Later writes to PointIndex are not validated against
            // the point count.
            Parameter.Requires(index >= 0 && index < polygon.Points.Count, "polygon count");

            this.polygon = polygon;
            this.PointIndex = index;

            visualChildren = new VisualCollection(this);

            // The thumb is not a visual child until Attach is called, so a newly built adorner
            // shows nothing.
            thumb = new Thumb {Template = adornerTemplate};
        }
        #endregion

        #region properties
        /// <summary>   Gets or sets the point. </summary>
        /// <value> The point. </value>
        public Point Point {
            get { return polygon.Points[PointIndex]; }
            set {
                polygon.Points[PointIndex] = value;
            }
        }

        /// <summary>   Gets or sets the zero-based index of the point. </summary>
        /// <value> The index of the point. </value>
        public int PointIndex { get; set; }

        /// <summary>   Gets/sets whether the Adornded polygon point is selected. </summary>
        /// <value> true if this object is selected, false if not. </value>
        public bool IsSelected {
            get { return Selector.GetIsSelected(thumb); }
            set { Selector.SetIsSelected(thumb, value); }
        }

        /// <summary>
        /// This is zero before Attach and after Detach.
        /// </summary>
        protected override int VisualChildrenCount {
            get { return visualChildren.Count; }
        }
        #endregion

        #region methods
        /// <summary>   Attaches the adorner for receiving necessary events from the thumb to this class. </summary>
        public void Attach() {
            thumb.DragDelta += OnDragDelta;
            visualChildren.Add(thumb);
        }

        /// <summary>   Detaches the adorner and remove the attach events and visuals from the adorned polygon. </summary>
        public void Detach() {
            thumb.DragDelta -= OnDragDelta;
            visualChildren.Remove(thumb);
        }
        #endregion

        #region protected methods
        protected override Visual GetVisualChild(int index) {
            return visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize) {
            // The thumb is centred on the vertex. For example, a 10 by 10 thumb over (50, 30) is
            // arranged at (45, 25).
            var rect = new Rect(Point.X - thumb.ActualWidth / 2, Point.Y - thumb.ActualHeight / 2, thumb.ActualWidth, thumb.ActualHeight);
            thumb.Arrange(rect);
            return base.ArrangeOverride(finalSize);
        }
        #endregion

        #region event handlers
        /// <summary>   Event handler to when the thumb sends drag deltas. Forwards it to the actual points array. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        DragDeltaEventArgs instances describing drag and mouse deltas. </param>
        private void OnDragDelta(object sender, DragDeltaEventArgs e) {
            // The drag change is added to the stored vertex, not to the mouse position. Each axis
            // is passed separately through GetValueWithinRange with the polygon's MaxWidth or
            // MaxHeight.
            var x = PolygonMath.GetValueWithinRange(Point.X + e.HorizontalChange, polygon.MaxWidth);
            var y = PolygonMath.GetValueWithinRange(Point.Y + e.VerticalChange, polygon.MaxHeight);

            Point = new Point(x, y);
            // The Point setter changes only the polygon. This call re-runs ArrangeOverride so the
            // thumb follows the vertex.
            InvalidateArrange();
        }
        #endregion

        #region private fields
        private readonly Polygon polygon;
        private readonly Thumb thumb;
        private readonly VisualCollection visualChildren;
        #endregion
    }
}
