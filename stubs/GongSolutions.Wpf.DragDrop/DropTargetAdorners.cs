// Stand-in for GongSolutions.Wpf.DragDrop.DropTargetAdorners of the GongSolutions.Wpf.DragDrop
// library: the adorner a drop handler can ask for on the item under the pointer.
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(DropTargetHighlightAdorner);
    }

    /// <summary>Draws a frame around the target item.</summary>
    public class DropTargetHighlightAdorner : Adorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rect = new Rect(AdornedElement.RenderSize);
            Pen pen = new Pen(SystemColors.HighlightBrush, 2);
            drawingContext.DrawRoundedRectangle(null, pen, rect, 2, 2);
        }
    }
}
