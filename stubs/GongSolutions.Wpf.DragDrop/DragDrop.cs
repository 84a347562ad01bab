// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop): attached properties that turn an
// ItemsControl into a drag source and a drop target, and hand WPF's own drag and drop events to a
// view model's IDropTarget as DropInfo, with an insertion line while dragging over.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);
        void Drop(DropInfo dropInfo);
    }

    /// <summary>The drag in progress: the dragged item and the collection it came from.</summary>
    public class DragInfo
    {
        public object Data { get; set; }
        public IEnumerable SourceCollection { get; set; }
    }

    /// <summary>What the handler gets, and sets (Effects, DropTargetAdorner), while over or dropping on a target.</summary>
    public class DropInfo
    {
        public object Data { get; set; }
        public DragInfo DragInfo { get; set; }
        public IEnumerable TargetCollection { get; set; }
        public int InsertIndex { get; set; }
        public DragDropEffects Effects { get; set; }
        public Type DropTargetAdorner { get; set; }
    }

    public static class DropTargetAdorners
    {
        public static readonly Type Insert = typeof(InsertionAdorner);
    }

    /// <summary>Line drawn across the target (down it, for items laid out in a row) where the dragged item would be inserted.</summary>
    public class InsertionAdorner : Adorner
    {
        private readonly double _at;
        private readonly bool _horizontal;

        public InsertionAdorner(UIElement target, double at, bool horizontal) : base(target)
        {
            _at = at;
            _horizontal = horizontal;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext dc)
        {
            var pen = new Pen(SystemColors.HighlightBrush, 2);
            if (_horizontal)
                dc.DrawLine(pen, new Point(_at, 0), new Point(_at, AdornedElement.RenderSize.Height));
            else
                dc.DrawLine(pen, new Point(0, _at), new Point(AdornedElement.RenderSize.Width, _at));
        }
    }

    /// <summary>
    /// DragDrop.IsDragSource / IsDropTarget / DropHandler, set on an ItemsControl in XAML, e.g.
    /// dd:DragDrop.IsDragSource="True" dd:DragDrop.IsDropTarget="True" dd:DragDrop.DropHandler="{Binding}".
    /// </summary>
    public static class DragDrop
    {
        private const string Format = "GongSolutions.Wpf.DragDrop";
        private static DragInfo _dragInfo;
        private static Point _dragStart;
        private static Adorner _adorner;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));
        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement element) { return (bool)element.GetValue(IsDragSourceProperty); }
        public static void SetIsDragSource(UIElement element, bool value) { element.SetValue(IsDragSourceProperty, value); }
        public static bool GetIsDropTarget(UIElement element) { return (bool)element.GetValue(IsDropTargetProperty); }
        public static void SetIsDropTarget(UIElement element, bool value) { element.SetValue(IsDropTargetProperty, value); }
        public static IDropTarget GetDropHandler(UIElement element) { return (IDropTarget)element.GetValue(DropHandlerProperty); }
        public static void SetDropHandler(UIElement element, IDropTarget value) { element.SetValue(DropHandlerProperty, value); }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnMouseDown;
                element.PreviewMouseMove += OnMouseMove;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -= OnMouseDown;
                element.PreviewMouseMove -= OnMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            bool on = (bool)e.NewValue;
            element.AllowDrop = on;
            if (on)
            {
                element.PreviewDragOver += OnDragOver;
                element.PreviewDragLeave += OnDragLeave;
                element.PreviewDrop += OnDrop;
            }
            else
            {
                element.PreviewDragOver -= OnDragOver;
                element.PreviewDragLeave -= OnDragLeave;
                element.PreviewDrop -= OnDrop;
            }
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            var container = ItemsControl.ContainerFromElement(itemsControl, (DependencyObject)e.OriginalSource);
            // A press in a text box, combo box or scroll bar is for that control, not a drag.
            for (var d = (DependencyObject)e.OriginalSource; d != null && d != container; d = Parent(d))
                if (d is TextBoxBase || d is PasswordBox || d is ComboBox || d is RangeBase)
                    container = null;
            _dragStart = e.GetPosition(itemsControl);
            _dragInfo = container == null ? null : new DragInfo
            {
                Data = itemsControl.ItemContainerGenerator.ItemFromContainer(container),
                SourceCollection = itemsControl.ItemsSource ?? itemsControl.Items
            };
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            Vector moved = e.GetPosition(itemsControl) - _dragStart;
            if (_dragInfo == null || e.LeftButton != MouseButtonState.Pressed ||
                (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                 Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
                return;
            try
            {
                System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(Format, _dragInfo.Data), DragDropEffects.Copy | DragDropEffects.Move);
            }
            finally
            {
                _dragInfo = null;
                RemoveAdorner();
            }
        }

        private static DependencyObject Parent(DependencyObject d)
        {
            return d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
        }

        /// <summary>Whether the items are laid out in a row (a horizontal StackPanel or WrapPanel).</summary>
        private static bool IsHorizontal(FrameworkElement container)
        {
            var panel = VisualTreeHelper.GetParent(container);
            return (panel as StackPanel)?.Orientation == Orientation.Horizontal || (panel as WrapPanel)?.Orientation == Orientation.Horizontal;
        }

        /// <summary>
        /// The item under the mouse gives the insert index: its own index in its first half (upper,
        /// or left for items in a row), the next one in its second half; past all items, the item count.
        /// </summary>
        private static DropInfo MakeDropInfo(ItemsControl itemsControl, DragEventArgs e, out FrameworkElement over)
        {
            over = ItemsControl.ContainerFromElement(itemsControl, (DependencyObject)e.OriginalSource) as FrameworkElement;
            int index = itemsControl.Items.Count;
            if (over != null)
            {
                index = itemsControl.ItemContainerGenerator.IndexFromContainer(over);
                var position = e.GetPosition(over);
                if (IsHorizontal(over) ? position.X > over.ActualWidth / 2 : position.Y > over.ActualHeight / 2)
                    index++;
            }
            return new DropInfo
            {
                Data = e.Data.GetDataPresent(Format) ? e.Data.GetData(Format) : e.Data,
                DragInfo = _dragInfo,
                TargetCollection = itemsControl.ItemsSource ?? itemsControl.Items,
                InsertIndex = index,
                Effects = DragDropEffects.None
            };
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            FrameworkElement over;
            var dropInfo = MakeDropInfo(itemsControl, e, out over);
            GetDropHandler(itemsControl)?.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;

            RemoveAdorner();
            if (dropInfo.DropTargetAdorner == DropTargetAdorners.Insert && dropInfo.Effects != DragDropEffects.None && over != null)
            {
                bool horizontal = IsHorizontal(over), after = dropInfo.InsertIndex > itemsControl.ItemContainerGenerator.IndexFromContainer(over);
                var origin = over.TranslatePoint(new Point(), itemsControl);
                _adorner = new InsertionAdorner(itemsControl, horizontal ? origin.X + (after ? over.ActualWidth : 0) : origin.Y + (after ? over.ActualHeight : 0), horizontal);
                AdornerLayer.GetAdornerLayer(itemsControl)?.Add(_adorner);
            }
        }

        private static void OnDragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            var itemsControl = (ItemsControl)sender;
            FrameworkElement over;
            var dropInfo = MakeDropInfo(itemsControl, e, out over);
            var handler = GetDropHandler(itemsControl);
            if (handler == null)
                return;
            handler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
                handler.Drop(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void RemoveAdorner()
        {
            if (_adorner != null)
                AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
            _adorner = null;
        }
    }
}
