using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Axis.Controls.PolygonOverlay.Private {
    /// <summary> Interaction logic for PolygonControl.xaml </summary>
    public partial class PolygonControl : UserControl {
        #region constructor
        public PolygonControl() {
            InitializeComponent();

            Adorners = new List<PolygonAdorner>();
            actualPoints = new List<Point>();

            // dependency descriptor type. to fire the event to create adorners when the polygon points array is set properly
            dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(Polygon.PointsProperty, typeof(Polygon));
            // The handler removes itself after its first run. Replacing the Points collection
            // later does not rebuild the adorners.
            dependencyDescriptor.AddValueChanged(polygonVisualEdge, PolygonPointsAdded);
        }
        #endregion

        #region properties
        /// <summary>   Gets a list of adorner that bind to the points of the polygon. </summary>
        /// <value> The adorners. </value>
        public IList<PolygonAdorner> Adorners { get; private set; }

        /// <summary>   Gets or sets adorner mouse down event handler. </summary>
        /// <value> Handler for the adorner mouse down event. </value>
        public MouseButtonEventHandler AdornerMouseDownEventHandler { get; set; }

        /// <summary>   Gets which point on the polygon (through the adorners) is currently selected and in context </summary>
        /// <value> The index of the selected point. </value>
        public int SelectedPointIndex { get; set; }

        /// <summary>   
        /// Gets a flag that indicates whether it is possible to remove selected point from the polygon.
        /// This will return false if the polygon has less than the mimumum number of points for polygons
        /// </summary>
        /// <value> true if this object can remove point, false if not. </value>
        public bool CanRemovePoint {
            // With a minimum of 3, removal is allowed only from 4 points upward, so the shape
            // never drops below a triangle here.
            get { return polygonVisualEdge.Points.Count > MinNumberOfPoints; }
        }
        #endregion

        #region methods
        /// <summary>   Removes the selected point. </summary>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public bool RemoveSelectedPoint() {
            return RemovePointAt(SelectedPointIndex);
        }

        /// <summary>   Removes the point at the specified index. </summary> 
        /// <param name="index">    Zero-based index of the point. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public bool RemovePointAt(int index) {
            // At the limit the point stays and the view model is notified. DataContext must be a
            // PolygonControlViewModel, or the cast below fails.
            if (CanRemovePoint) {
                // Adorners and points are index-aligned, so both are removed at the same index.
                RemoveAdorner(index);
                polygonVisualEdge.Points.RemoveAt(index);
                return true;
            }
            ((PolygonControlViewModel)DataContext).InvokeReachedMinPointsLimit();
            return false;
        }
        #endregion

        #region event handlers
        /// <summary>   Event handler. Called by polygonArea for mouse down events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse button event information. </param>
        private void OnMouseDownOnPolygonArea(object sender, MouseButtonEventArgs e) {
            // sets the mouse.down position on the polygon area and captures the mouse
            // so it can detect mouse.move events for us to move the entire polygon on screen to simulat dragging it (like dragging a window)
            // all on the inside and points 
            mouseDownPoint = e.GetPosition((UIElement)Parent);
            // Takes a snapshot of the unclamped positions at drag start. MovePolygon accumulates
            // offsets into it, so only the displayed points are limited. For example, a point at
            // 90 dragged +20 is stored as 110, and dragging back 20 returns it to exactly 90.
            InitializeActualPoints();
            // Capture keeps move and up events arriving when the cursor leaves the polygon during
            // a fast drag.
            polygonArea.CaptureMouse();

            // events now handled.....
            e.Handled = true;
        }

        /// <summary>   Event handler. Called by polygonVisualEdge for mouse down events. </summary>
        /// <remarks>   Inserts a new polygon anchor into the polygon at the portion of the polygon below the mouse. </remarks>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse event information. </param>
        private void OnMouseDownOnPolygonEdge(object sender, MouseButtonEventArgs e) {
            InsertNewPoint(e.GetPosition((UIElement)Parent));
        }

        /// <summary>   Event handler. Called by polygonArea and polygonVisualEdge for mouse up events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse button event information. </param>
        private void OnMouseUp(object sender, MouseButtonEventArgs e) {
            ((Polygon)sender).ReleaseMouseCapture();
            // The snapshot is needed only during a drag; InitializeActualPoints refills it at the
            // next drag start.
            actualPoints.Clear();
            e.Handled = true;
        }

        /// <summary> Event handler. Called by polygonArea for mouse move events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse event information. </param>
        private void OnMouseMoveOnPolygonArea(object sender, MouseEventArgs e) {
            // if the polygon area captured a mouse.down... if this block is entered, it is. we dun need to check again...
            if (polygonArea.IsMouseCaptured) {
                // get position of the polygon on the canvas. get the x- and x-axises by subtracting and move the polygon
                var mousePoint = e.GetPosition((UIElement)Parent);
                MovePolygon(mousePoint);
                // Offsets are per-move deltas because the reference point advances every move. For
                // example, moving from x=10 to 13 and then to 15 adds 3 and then 2.
                mouseDownPoint = mousePoint;
            }
        }

        /// <summary>   Event handler. Called by polygonVisualEdge for mouse move events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse event information. </param>
        private void OnMouseMoveOnPolygonEdge(object sender, MouseEventArgs e) {
            // update the preview adorner's position with the mouse position
            previewAdorner.Point = e.GetPosition((UIElement)Parent);
            // previewAdorner is created in OnMouseEnter. This handler relies on the enter event
            // having run first.
            previewAdorner.InvalidateArrange();
        }

        /// <summary>   Moves the polygon to the specified point </summary>
        /// <param name="newMouseDownPoint">    The new mouse down point. </param>
        private void MovePolygon(Point newMouseDownPoint) {
            var xOffset = newMouseDownPoint.X - mouseDownPoint.X;
            var yOffset = newMouseDownPoint.Y - mouseDownPoint.Y;

            // actualPoints and Adorners are indexed in step with the points. Their counts must
            // match the point count for the whole drag.
            for (var i = 0; i < polygonVisualEdge.Points.Count; i++) {
                var x = actualPoints[i].X + xOffset;
                var y = actualPoints[i].Y + yOffset;

                //    set it on the polygon so that the polygon invalidates the arrange and redraws the polygon
                actualPoints[i] = new Point(x, y);
                var clampedX = PolygonMath.GetValueWithinRange(x, MaxWidth);
                var clampedY = PolygonMath.GetValueWithinRange(y, MaxHeight);
                // Only the displayed point is limited. actualPoints keeps the unlimited value.
                polygonVisualEdge.Points[i] = new Point(clampedX, clampedY);

                // invalidate the adorners as well and force them to update themselves
                Adorners[i].InvalidateArrange();
            }
        }

        /// <summary> Event handler. Called by polygonTouchableEdge for mouse enter events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse event information. </param>
        private void OnMouseEnter(object sender, MouseEventArgs e) {
            // A new preview adorner is made on each enter and removed on leave.
            AddPreviewAdorner(e.GetPosition((UIElement)Parent), (UIElement)Parent);
        }

        /// <summary> Event handler. Called by polygonTouchableEdge for mouse leave events. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Mouse event information. </param>
        private void OnMouseLeave(object sender, MouseEventArgs e) {
            RemovePreviewAdorner();
        }
        #endregion

        #region private methods
        /// <summary>   Allow us to keep track of the actual points on the polygon. This saves us sum computation in case of a mouse event. </summary>
        private void InitializeActualPoints() {
            actualPoints.Clear();
            foreach (var point in polygonVisualEdge.Points) {
                actualPoints.Add(new Point(point.X, point.Y));
            }
        }

        /// <summary>
        /// Runs once, on the first Points change: it builds an adorner for every point and then
        /// unsubscribes.
        /// </summary>
        private void PolygonPointsAdded(object sender, EventArgs e) {
            AddAdorners();
            // New adorners take the control's current Visibility.
            SetAdornersVisibility(Visibility);
            dependencyDescriptor.RemoveValueChanged(polygonVisualEdge, PolygonPointsAdded);
        }

        /// <summary>   Creates a new point in the polygon at the portion of the polygon below the mouse. </summary>
        /// <param name="mousePoint">   The point to insert. </param>
        private void InsertNewPoint(Point mousePoint) {
            // With a maximum of 20, insertion is refused at 20 points and the view model is
            // notified.
            if (polygonVisualEdge.Points.Count >= MaxNumberOfPoints) {
                ((PolygonControlViewModel)DataContext).InvokeReachedMaxPointsLimit();
                return;
            }
            var newPointIndex = GetNewPointIndex(mousePoint);
            // -1 means the click is not within PolygonHalfEdgeWidth of any edge, so nothing is
            // inserted.
            if (newPointIndex == -1) return;

            // insert new point into the polygon and create new adorner for it
            polygonVisualEdge.Points.Insert(newPointIndex, mousePoint);
            // AddAdorner inserts into Adorners at the same index, which shifts the later adorners
            // one place to the right.
            AddAdorner(newPointIndex);

            // update the adorner indices
            for (var i = newPointIndex + 1; i < polygonVisualEdge.Points.Count; i++) {
                Adorners[i].PointIndex++;
            }
        }

        /// <summary> Creates adorners that bind to the points of Polygon Control. </summary>
        private void AddAdorners() {
            for (var i = 0; i < polygonVisualEdge.Points.Count; i++) {
                AddAdorner(i);
            }
        }

        /// <summary>   Adds an adorner to the </summary>
        /// <param name="index">    Zero-based index of the point. </param>
        private void AddAdorner(int index) {
            // event
            var layer = AdornerLayer.GetAdornerLayer((UIElement)Parent);
            // FindResource throws if the template key is not found.
            var adornerControlTemplate = (ControlTemplate)FindResource("AdornerTemplate");
            var polygonAdorner = new PolygonAdorner(index, polygonVisualEdge, adornerControlTemplate);
            // The handler value at creation time is subscribed. RemoveAdorner unsubscribes
            // whatever the property holds at removal.
            polygonAdorner.PreviewMouseDown += AdornerMouseDownEventHandler;

            // then visuals
            layer.Add(polygonAdorner);
            polygonAdorner.Attach();
            // Insert, not Add, keeps Adorners aligned with the point order when inserting
            // mid-polygon.
            Adorners.Insert(index, polygonAdorner);
        }

        /// <summary>   Removes the adorner described by pointIndex. </summary>
        /// <param name="pointIndex">   The point index. </param>
        private void RemoveAdorner(int pointIndex) {
            // event
            var layer = AdornerLayer.GetAdornerLayer((UIElement)Parent);
            var polygonAdorner = Adorners[pointIndex];
            polygonAdorner.PreviewMouseDown -= AdornerMouseDownEventHandler;

            // then visuals
            layer.Remove(polygonAdorner);
            polygonAdorner.Detach();
            Adorners.RemoveAt(pointIndex);

            // recalculate adorner points indices
            for (var i = pointIndex; i < Adorners.Count; i++) {
                Adorners[i].PointIndex = i;
            }
        }

        /// <summary>   Determines the location of the point relative to the polygon. </summary>
        /// <param name="point">    The point. </param>
        /// <returns>   The new point index. </returns>
        private int GetNewPointIndex(Point point) {
            for (var i = 0; i < polygonVisualEdge.Points.Count; i++) {
                var p1 = polygonVisualEdge.Points[i];
                // The modulo closes the ring, so the last edge joins the last point to the first.
                // A hit on that edge returns Count, which appends the point at the end. For
                // example, with 4 points, the edge at i=3 inserts at 4.
                var p2 = polygonVisualEdge.Points[(i + 1) % polygonVisualEdge.Points.Count];
                if (!PolygonMath.IsPointOnEdge(point, p1, p2, PolygonHalfEdgeWidth)) continue;
                // The first matching edge wins where edges meet near a shared vertex.
                return i + 1;
            }
            return -1;
        }

        /// <summary>   Adds a preview of the the polygon. </summary>
        /// <param name="mousePoint">       The mouse point. </param>
        /// <param name="adornedElement">   The adorned element. </param>
        private void AddPreviewAdorner(Point mousePoint, UIElement adornedElement) {
            previewAdorner =
                new PreviewPolygonAdorner(
                    adornedElement,
                    (ControlTemplate)FindResource("PreviewAdornerTemplate"),
                    mousePoint);
            previewAdorner.Attach();

            var layer = AdornerLayer.GetAdornerLayer(adornedElement);
            layer.Add(previewAdorner);
        }

        /// <summary>   Removes the preview adorner from the </summary>
        private void RemovePreviewAdorner() {
            var layer = AdornerLayer.GetAdornerLayer((UIElement)Parent);
            layer.Remove(previewAdorner);
            previewAdorner.Detach();
        }

        /// <summary>   Sets an adorners visibility. </summary>
        /// <param name="visibility">   The visibility. </param>
        private void SetAdornersVisibility(Visibility visibility) {
            foreach (var adorner in Adorners) {
                adorner.Visibility = visibility;
            }
        }

        /// <summary>
        /// The visibility handler is attached only while the control is loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            // attach/detach on visbility changes
            IsVisibleChanged += VisibilityChanged;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e) {
            IsVisibleChanged -= VisibilityChanged;
            // The descriptor keeps its handler referenced until it is removed. This covers the
            // case where Points never changed and the handler never removed itself.
            dependencyDescriptor.RemoveValueChanged(polygonVisualEdge, PolygonPointsAdded);
        }

        private void VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e) {
            SetAdornersVisibility(Visibility);
        }
        #endregion

        #region private fields
        /// <summary>
        /// The tolerance passed to IsPointOnEdge when deciding whether a click lands on an edge.
        /// </summary>
        private const int PolygonHalfEdgeWidth = 4;
        private const int MaxNumberOfPoints = 20;
        private const int MinNumberOfPoints = 3;
        private readonly DependencyPropertyDescriptor dependencyDescriptor;
        private readonly IList<Point> actualPoints;
        private Point mouseDownPoint;
        private PreviewPolygonAdorner previewAdorner;
        #endregion
    }
}
