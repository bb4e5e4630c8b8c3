/*
 * Adorner that shows one templated Thumb centred on Point over the adorned element. The thumb is a
 * visual child only between Attach and Detach. Before Attach, VisualChildrenCount is zero and
 * nothing is drawn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Axis.Core.Contracts;

namespace Axis.Controls.PolygonOverlay.Private
{
    public class PreviewPolygonAdorner : Adorner
    {
        #region Fields

        private readonly Thumb thumb;
        /// <summary>
        /// Owns the adorner's visual children, which are either the thumb alone or nothing.
        /// </summary>
        private readonly VisualCollection visualChildren;

        #endregion

        #region Constructors

        public PreviewPolygonAdorner(UIElement adornedElement,
                                     ControlTemplate adornerTemplate,
                                     Point point)
            : base(adornedElement)
        {
            Parameter.RequiresNotNull(adornerTemplate, "adornerTemplate");

            Point = point;
            visualChildren = new VisualCollection(this);
            
            thumb = new Thumb
            {
                Template = adornerTemplate
            };
        }

        #endregion

        #region Properties

        public Point Point { get; set; }

        protected override int VisualChildrenCount
        {
            get { return visualChildren.Count; }
        }

        #endregion

        #region Methods

        public void Attach()
        {
            visualChildren.Add(thumb);
        }

        public void Detach()
        {
            visualChildren.Remove(thumb);
        }

        /// <summary>
        /// WPF asks for indexes below VisualChildrenCount, so 0 is the only index used after
        /// Attach.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Moves the thumb back by half its actual size so its centre sits on Point. For
            // example, a 10x10 thumb at Point (50,20) is arranged at (45,15).
            var rect = new Rect(
                Point.X - (thumb.ActualWidth / 2),
                Point.Y - (thumb.ActualHeight / 2),
                thumb.ActualWidth,
                thumb.ActualHeight);

            thumb.Arrange(rect);

            return base.ArrangeOverride(finalSize);
        }

        #endregion
    }
}
