/*
 * Code-behind for an overlay with an include polygon control and an exclude polygon control, whose
 * point adorners can be selected or removed with the mouse. Adorner clicks, background clicks,
 * loading and resizing are passed on to the PolygonOverlayControlViewModel in DataContext, which
 * must be of that type for the casts to work. Each new selection first clears the previous
 * selection in both polygons and in the view model's SelectedPolygon.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Axis.Controls.PolygonOverlay.Private;

namespace Axis.Controls.PolygonOverlay
{
#pragma warning disable 1591
    /// <summary>
    /// Interaction logic for PolygonOverlayControl.xaml
    /// </summary>
    public partial class PolygonOverlayControl : UserControl
    {
        public static readonly DependencyProperty DimmingOpacityProperty =
            DependencyProperty.Register("DimmingOpacity", typeof(double), typeof(PolygonOverlayControl));

        public PolygonOverlayControl()
        {
            InitializeComponent();         
            // Both polygons share one handler, which works out the owning polygon from the sender.
            includePolygon.AdornerMouseDownEventHandler = AdornerOnMouseDown;
            excludePolygon.AdornerMouseDownEventHandler = AdornerOnMouseDown;
        }

        public double DimmingOpacity
        {
            get { return (double)GetValue(DimmingOpacityProperty); }
            set { SetValue(DimmingOpacityProperty, value); }
        }

        private void AdornerOnMouseDown(object sender, MouseButtonEventArgs e)
        {            
            var adorner = (PolygonAdorner)sender;

            // Any adorner not found among the include polygon's adorners is treated as belonging
            // to the exclude polygon.
            var polygonControl = includePolygon.Adorners.Contains(adorner)
                                     ? includePolygon
                                     : excludePolygon;            

            // The right button removes the clicked point at once. Other buttons select the point
            // and record it in the adorner, in the polygon control and in the view model's
            // SelectedPolygon, which RemoveSelectedPointCommand later acts on.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                polygonControl.RemovePointAt(adorner.PointIndex);
            }
            else
            {
                // Clearing first stops an earlier selection from staying active in the other
                // polygon.
                this.DeselectAllAdorners();

                adorner.IsSelected = true;
                polygonControl.SelectedPointIndex = adorner.PointIndex;
                ((PolygonOverlayControlViewModel)DataContext).SelectedPolygon = polygonControl;                
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DeselectAllAdorners();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((PolygonOverlayControlViewModel)DataContext)?.OnLoaded();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ((PolygonOverlayControlViewModel)DataContext)?.OnUnloaded();
        }

        /// <summary>
        /// The view model keeps the polygons in window pixels, so it follows the control's size.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = (PolygonOverlayControlViewModel)DataContext;
            if (viewModel != null)
            {
                // Width and height are passed separately, and each view model setter rescales only
                // its own axis.
                viewModel.Width = e.NewSize.Width;
                viewModel.Height = e.NewSize.Height;
            }
        }

        private void DeselectAllAdorners()
        {
            // Only the first selected adorner found across both polygons is cleared. Both selected
            // indexes are reset to -1 in every case.
            var prevSelectedAdorner = includePolygon.Adorners.Concat(excludePolygon.Adorners)
                .FirstOrDefault(adorner => adorner.IsSelected);
            if (prevSelectedAdorner != null)
            {
                prevSelectedAdorner.IsSelected = false;
            }

            includePolygon.SelectedPointIndex = -1;
            excludePolygon.SelectedPointIndex = -1;
            ((PolygonOverlayControlViewModel)DataContext).SelectedPolygon = null;
        }                
    }
#pragma warning restore 1591
}
