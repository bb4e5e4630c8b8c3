using System;
using System.Windows;
using System.Windows.Media;
using Axis.UI.Mvvm;

namespace Axis.Controls.PolygonOverlay.Private {
    public class PolygonControlViewModel : ViewModelBase, IPolygonControlViewModel {
        public event EventHandler PolygonChanged;
        public event EventHandler ReachedMinPointLimit;
        public event EventHandler ReachedMaxPointLimit;

        #region IPolygonControlViewModel members
        public PointCollection Polygon {
            get { return Property(() => Polygon); }
            set {
                // The handler moves from the old collection to the new one, so only the current
                // collection raises PolygonChanged.
                if (Polygon != null) {
                    Polygon.Changed -= OnPolygonChanged;
                }
                Property(() => Polygon, value);
                if (Polygon != null) {
                    Polygon.Changed += OnPolygonChanged;
                }
            }
        }

        public Visibility PolygonVisibility {
            get { return Property(() => PolygonVisibility); }
            set { Property(() => PolygonVisibility, value); }
        }

        public bool IsMotionTriggered {
            get { return Property(() => IsMotionTriggered); }
            set { Property(() => IsMotionTriggered, value); }
        }

        public Geometry Geometry {
            get {
                // Needs at least one point. An empty collection throws on index 0, and a null one
                // throws as well.
                var figure = new PathFigure {StartPoint = Polygon[0]};
                for (var i = 1; i < Polygon.Count; i++) {
                    figure.Segments.Add(new LineSegment(Polygon[i], true));
                }
                return new PathGeometry {
                    Figures = {figure},
                };
            }
        }

        /// <summary>   scales up/down the points in the polygon and invokes the necessary change events. </summary>
        /// <param name="widthScale">  The scale to scale the polygon with respect to width </param>
        /// <param name="heightScale"> The scale to scale the polygon with resepct to height </param>
        public void Scale(double widthScale, double heightScale) {
            var scaledPoints = new PointCollection();
            foreach (var point in Polygon) {
                scaledPoints.Add(new Point(point.X * widthScale, point.Y * heightScale));
            }
            // A new collection is assigned instead of editing in place, so the setter rehooks
            // Changed. For example, (10, 20) with scales 2 and 0.5 becomes (20, 10).
            Polygon = scaledPoints;
        }
        #endregion

        #region event invokers
        /// <summary>   Invokes the min points limit. </summary>
        public void InvokeReachedMinPointsLimit() {
            // With no subscribers, nothing happens.
            if (ReachedMinPointLimit != null) {
                ReachedMinPointLimit(this, EventArgs.Empty);
            }
        }

        /// <summary>   Invokes the max points limit. </summary>
        public void InvokeReachedMaxPointsLimit() {
            if (ReachedMaxPointLimit != null) {
                ReachedMaxPointLimit(this, EventArgs.Empty);
            }
        }
        #endregion

        #region event handlers
        private void OnPolygonChanged(object sender, EventArgs e) {
            // update the polygon OnPropertyChanged in this class
            Polygon = new PointCollection(Polygon);
            InvokePolygonChanged(e);
        }

        private void InvokePolygonChanged(EventArgs e) {
            if (PolygonChanged != null) {
                PolygonChanged(this, e);
            }
        }
        #endregion
    }
}
