/*
 * Holds an include and an exclude polygon view model, both created by the supplied factory, and
 * combines them into the overlay geometry. That geometry is a full-size rectangle plus the include
 * polygon, minus the exclude polygon while it is visible. Polygons are kept in window pixels, and
 * the Width and Height setters rescale them when the view changes size. IncludePolygon and
 * ExcludePolygon convert them to camera coordinates on each read, and InitializePolygons converts
 * camera coordinates back in. Polygon changes reach PolygonChanged only between OnLoaded and
 * OnUnloaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Axis.Core.Contracts;
using Axis.UI.Mvvm;

namespace Axis.Controls.PolygonOverlay.Private
{
    public class PolygonOverlayControlViewModel : ViewModelBase, IPolygonOverlayControlViewModel
    {
        private readonly IRelayCommand removeSelectedPointCommand;

        private double width;
        private double height;

        public PolygonOverlayControlViewModel(Func<IPolygonControlViewModel> polygonControlViewModelProvider)
        {
            Parameter.RequiresNotNull(polygonControlViewModelProvider, null);

            // The factory is called once for each polygon.
            IncludePolygonViewModel = polygonControlViewModelProvider.Invoke();
            ExcludePolygonViewModel = polygonControlViewModelProvider.Invoke();

            removeSelectedPointCommand = new RelayCommand(RemoveSelectedPoint, CanRemoveSelectedPoint);

            // Starting at 1 instead of 0 gives UpdateWidth and UpdateHeight a positive old size to
            // divide by. Both guards require the old size to be above zero, so a size of 0 would
            // block every later rescale.
            width = 1;
            height = 1;
        }

        public IRelayCommand RemoveSelectedPointCommand
        {
            get { return removeSelectedPointCommand; }
        }

        public event EventHandler PolygonChanged;
        /// <summary>
        /// Each subscription is forwarded to both child view models, so a handler runs when either
        /// polygon raises the event. The add and remove accessors must stay matched.
        /// </summary>
        public event EventHandler ReachedMinPointLimit
        {
            add
            {
                IncludePolygonViewModel.ReachedMinPointLimit += value;
                ExcludePolygonViewModel.ReachedMinPointLimit += value;
            }
            remove
            {
                IncludePolygonViewModel.ReachedMinPointLimit -= value;
                ExcludePolygonViewModel.ReachedMinPointLimit -= value;
            }
        }

        public event EventHandler ReachedMaxPointLimit
        {
            add
            {
                IncludePolygonViewModel.ReachedMaxPointLimit += value;
                ExcludePolygonViewModel.ReachedMaxPointLimit += value;
            }
            remove
            {
                IncludePolygonViewModel.ReachedMaxPointLimit -= value;
                ExcludePolygonViewModel.ReachedMaxPointLimit -= value;
            }
        }

        public IPolygonControlViewModel IncludePolygonViewModel { get; private set; }

        public IPolygonControlViewModel ExcludePolygonViewModel { get; private set; }

        /// <summary>
        /// A new list is built on each read from the current pixel polygon and size.
        /// </summary>
        public IEnumerable<Point> IncludePolygon
        {
            get
            {
                return PolygonMath.TransformToCameraCoordinates(IncludePolygonViewModel.Polygon, Width, Height);
            }
        }

        public IEnumerable<Point> ExcludePolygon
        {
            get { return PolygonMath.TransformToCameraCoordinates(ExcludePolygonViewModel.Polygon, Width, Height); }
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                // Changes of 0.001 or less are ignored, so tiny layout differences cause no
                // rescaling and no notifications.
                if (Math.Abs(value - width) > 0.001)
                {
                    UpdateWidth(value);           
                }
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                if (Math.Abs(value - height) > 0.001)
                {
                    UpdateHeight(value);
                }
            }
        }

        public bool IsExcludePolygonVisible
        {
            get { return ExcludePolygonViewModel.PolygonVisibility == Visibility.Visible; }
            set
            {
                // Hiding collapses the exclude polygon. OverlayGeometry is raised because the
                // exclusion is skipped while the polygon is hidden.
                ExcludePolygonViewModel.PolygonVisibility = value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertiesChanged(() => OverlayGeometry);
            }
        }

        public PolygonControl SelectedPolygon { get; set; }

        /// <summary>
        /// Built fresh on every read. In a GeometryGroup with the default EvenOdd fill rule,
        /// overlapping areas cancel, so the polygon cuts a hole in the full rectangle where the two
        /// overlap.
        /// </summary>
        public GeometryGroup OverlayGeometry
        {
            get
            {
                Geometry polygon = IncludePolygonViewModel.Geometry;
                if (IsExcludePolygonVisible)
                {
                    // Exclude mode keeps the parts of the include polygon not covered by the
                    // exclude polygon. The null argument means no transform is applied.
                    polygon = Geometry.Combine(polygon, 
                        ExcludePolygonViewModel.Geometry, 
                        GeometryCombineMode.Exclude, 
                        null);
                }
                
                return new GeometryGroup
                {
                    Children = {FullRectangle, polygon}
                };
            }
        }

        private RectangleGeometry FullRectangle
        {
            get { return new RectangleGeometry(new Rect(0, 0, Width, Height)); }
        }

        public override void OnLoaded()
        {
            // Subscribing here instead of in the constructor means an unloaded view stops
            // receiving and forwarding change events.
            ExcludePolygonViewModel.PolygonChanged += OnPolygonChanged;
            IncludePolygonViewModel.PolygonChanged += OnPolygonChanged;
        }

        public override void OnUnloaded()
        {
            ExcludePolygonViewModel.PolygonChanged -= OnPolygonChanged;
            IncludePolygonViewModel.PolygonChanged -= OnPolygonChanged;
        }

        /// <summary>
        /// Expects camera coordinates and maps them with the current Width and Height. Before any
        /// resize this is the starting 1x1 size, and later resizes scale up from that.
        /// </summary>
        public void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<Point> excludePolygon)
        {            
            IncludePolygonViewModel.Polygon = PolygonMath.TransformToComputerWindowCoordinates(includePolygon, Width, Height);
            ExcludePolygonViewModel.Polygon = PolygonMath.TransformToComputerWindowCoordinates(excludePolygon, Width, Height);            
        }

        public void SetMotionState(bool isMotionTriggered)
        {
            IncludePolygonViewModel.IsMotionTriggered = isMotionTriggered;
        }

        private void UpdateWidth(double newWidth)
        {
            if (width > 0 && newWidth > 0)
            {
                // Example: width 200 growing to 400 gives scale 2, so a point at x 50 moves to 100
                // and y is unchanged. The field is stored only after scaling, so the next ratio is
                // based on the new size.
                var scale = newWidth / width;
                IncludePolygonViewModel.Scale(scale, 1.0);
                ExcludePolygonViewModel.Scale(scale, 1.0);        
                width = newWidth;
                OnPropertiesChanged(() => Width);
                OnPropertiesChanged(() => OverlayGeometry);
            }
        }

        private void UpdateHeight(double newHeight)
        {
            // The Height property returns the height field, so the ratio is the new height over
            // the old height, just as in UpdateWidth.
            if (Height > 0 && newHeight > 0)
            {
                var scale = newHeight / Height;
                IncludePolygonViewModel.Scale(1.0, scale);
                ExcludePolygonViewModel.Scale(1.0, scale);
                height = newHeight;
                OnPropertiesChanged(() => Height);
                OnPropertiesChanged(() => OverlayGeometry);
            }            
        }

        private void OnPolygonChanged(object sender, EventArgs e)
        {
            // OverlayGeometry is raised again before outside listeners are told about the change.
            OnPropertiesChanged(() => OverlayGeometry);
            this.InvokePolygonChanged(e);
        }

        private void InvokePolygonChanged(EventArgs e)
        {
            if (PolygonChanged != null)
            {
                PolygonChanged(this, e);
            }
        }

        private void RemoveSelectedPoint()
        {
            if (!CanRemoveSelectedPoint())
            {
                return;
            }
            // SelectedPolygon is cleared only when the polygon control reports a removal, so the
            // selection stays if nothing was removed.
            var removed = SelectedPolygon.RemoveSelectedPoint();
            if (removed)
            {
                SelectedPolygon = null;
            }
        }

        private bool CanRemoveSelectedPoint()
        {
            return SelectedPolygon != null;
        }
    }
}
