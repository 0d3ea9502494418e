// Stand-in for GongSolutions.Wpf.DragDrop.DragDrop of the GongSolutions.Wpf.DragDrop library: the
// attached properties that make the items of an ItemsControl draggable (IsDragSource) and let a
// handler accept drops on it (IsDropTarget, DropHandler), over WPF's own drag and drop.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        // The dragged item travels in the data object under this format.
        private const string ItemFormat = "GongSolutions.Wpf.DragDrop.Item";

        private static Point? _dragStart;
        private static object _dragItem;
        private static Adorner _adorner;

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.PreviewDragEnter -= DropTarget_PreviewDragOver;
            element.PreviewDragOver -= DropTarget_PreviewDragOver;
            element.PreviewDragLeave -= DropTarget_PreviewDragLeave;
            element.PreviewDrop -= DropTarget_PreviewDrop;
            element.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                element.PreviewDragEnter += DropTarget_PreviewDragOver;
                element.PreviewDragOver += DropTarget_PreviewDragOver;
                element.PreviewDragLeave += DropTarget_PreviewDragLeave;
                element.PreviewDrop += DropTarget_PreviewDrop;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            _dragItem = null;
            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl == null || e.ClickCount != 1)
            {
                return;
            }
            DependencyObject container = FindContainer(itemsControl, e.OriginalSource as DependencyObject, true);
            if (container == null)
            {
                return;
            }
            _dragItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            _dragStart = e.GetPosition(itemsControl);
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(itemsControl) - _dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            object item = _dragItem;
            _dragStart = null;
            _dragItem = null;
            try
            {
                System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(ItemFormat, item), DragDropEffects.Move);
            }
            finally
            {
                RemoveAdorner();
            }
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            _dragItem = null;
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;
            IDropTarget handler = GetDropHandler((UIElement)sender);
            if (itemsControl == null || handler == null)
            {
                return;
            }
            DropInfo dropInfo = CreateDropInfo(itemsControl, e, out UIElement container);
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            ShowAdorner(dropInfo.Effects != DragDropEffects.None ? dropInfo.DropTargetAdorner : null, container);
            e.Handled = true;
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            // Leaving a child element inside the list raises this too; only leaving the list counts.
            UIElement element = (UIElement)sender;
            if (!new Rect(element.RenderSize).Contains(e.GetPosition(element)))
            {
                RemoveAdorner();
            }
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            ItemsControl itemsControl = sender as ItemsControl;
            IDropTarget handler = GetDropHandler((UIElement)sender);
            if (itemsControl == null || handler == null)
            {
                return;
            }
            DropInfo dropInfo = CreateDropInfo(itemsControl, e, out UIElement container);
            handler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
            {
                handler.Drop(dropInfo);
            }
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        /// <summary>
        /// The insert index is that of the item under the pointer, plus one in its lower half;
        /// below the last item (or over no item) it is the item count.
        /// </summary>
        private static DropInfo CreateDropInfo(ItemsControl itemsControl, DragEventArgs e, out UIElement container)
        {
            object data = e.Data.GetDataPresent(ItemFormat) ? e.Data.GetData(ItemFormat) : e.Data;
            DependencyObject hit = itemsControl.InputHitTest(e.GetPosition(itemsControl)) as DependencyObject;
            container = FindContainer(itemsControl, hit, false) as UIElement;
            int insertIndex = itemsControl.Items.Count;
            if (container != null)
            {
                insertIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
                if (e.GetPosition(container).Y > container.RenderSize.Height / 2)
                {
                    insertIndex++;
                }
            }
            return new DropInfo(data, insertIndex);
        }

        /// <summary>
        /// Walks up from the element to the item container of this ItemsControl that holds it.
        /// With skipControls, a press on a button, text box, combo box or slider inside the item
        /// starts no drag.
        /// </summary>
        private static DependencyObject FindContainer(ItemsControl itemsControl, DependencyObject element, bool skipControls)
        {
            while (element != null && element != itemsControl)
            {
                if (skipControls && (element is ButtonBase || element is TextBoxBase || element is PasswordBox || element is ComboBox || element is RangeBase))
                {
                    return null;
                }
                if (itemsControl.ItemContainerGenerator.IndexFromContainer(element) >= 0)
                {
                    return element;
                }
                element = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        private static void ShowAdorner(Type adornerType, UIElement target)
        {
            if (_adorner != null && _adorner.GetType() == adornerType && _adorner.AdornedElement == target)
            {
                return;
            }
            RemoveAdorner();
            if (adornerType == null || target == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(target);
            if (layer != null)
            {
                _adorner = (Adorner)Activator.CreateInstance(adornerType, target);
                layer.Add(_adorner);
            }
        }

        private static void RemoveAdorner()
        {
            if (_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
                _adorner = null;
            }
        }
    }
}
