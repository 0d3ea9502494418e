// Stand-in for GongSolutions.Wpf.DragDrop.IDropTarget/IDropInfo of the GongSolutions.Wpf.DragDrop
// library: what a drop handler is asked while an item is dragged over a list and dropped on it.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        /// <summary>Sets Effects (and DropTargetAdorner) to accept the drag; None refuses it.</summary>
        void DragOver(IDropInfo dropInfo);

        /// <summary>Called on release, only when DragOver accepted the drag.</summary>
        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        /// <summary>The dragged item.</summary>
        object Data { get; }

        /// <summary>Index in the target list before which the item would be inserted.</summary>
        int InsertIndex { get; }

        /// <summary>Adorner type to show on the target item, e.g. DropTargetAdorners.Highlight.</summary>
        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }
    }

    internal class DropInfo : IDropInfo
    {
        public DropInfo(object data, int insertIndex)
        {
            Data = data;
            InsertIndex = insertIndex;
            Effects = DragDropEffects.None;
        }

        public object Data { get; }

        public int InsertIndex { get; }

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
