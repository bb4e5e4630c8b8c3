using System;
using System.Collections.Generic;
using System.Windows;
using Axis.UI.Mvvm;

namespace Axis.Controls.PolygonOverlay {
    /// <summary>   What a hosting program uses of the overlay; polygons are in camera coordinates (-1..1). </summary>
    public interface IPolygonOverlayControlViewModel {
        event EventHandler PolygonChanged;
        event EventHandler ReachedMinPointLimit;
        event EventHandler ReachedMaxPointLimit;

        IEnumerable<Point> IncludePolygon { get; }

        IEnumerable<Point> ExcludePolygon { get; }

        bool IsExcludePolygonVisible { get; set; }

        IRelayCommand RemoveSelectedPointCommand { get; }

        void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<Point> excludePolygon);

        void SetMotionState(bool isMotionTriggered);
    }
}
