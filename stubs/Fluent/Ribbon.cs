// Stand-in for the Fluent.Ribbon library (assembly Fluent): the ribbon window, ribbon, backstage and
// ribbon buttons that MainWindowView.xaml uses, built on plain WPF controls.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace Fluent
{
    /// <summary>Window that hosts a Ribbon.</summary>
    public class RibbonWindow : Window
    {
    }

    /// <summary>A row with the Menu (backstage) and the tool bar items above a tab control of RibbonTabItems.</summary>
    [ContentProperty("Tabs")]
    public class Ribbon : ContentControl
    {
        private readonly ContentControl _menuHost = new ContentControl();
        private readonly TabControl _tabs = new TabControl();

        public Ribbon()
        {
            var top = new StackPanel { Orientation = Orientation.Horizontal };
            top.Children.Add(_menuHost);
            top.Children.Add(new ItemsControl { ItemsSource = ToolBarItems, ItemsPanel = HorizontalPanel() });
            var dock = new DockPanel();
            DockPanel.SetDock(top, Dock.Top);
            dock.Children.Add(top);
            dock.Children.Add(_tabs);
            Content = dock;
        }

        public UIElement Menu
        {
            get { return (UIElement)_menuHost.Content; }
            set { _menuHost.Content = value; }
        }

        public ObservableCollection<UIElement> ToolBarItems { get; } = new ObservableCollection<UIElement>();

        public ItemCollection Tabs
        {
            get { return _tabs.Items; }
        }

        internal static ItemsPanelTemplate HorizontalPanel()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }
    }

    /// <summary>Ribbon tab whose content is a row of RibbonGroupBoxes.</summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel _groups = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = _groups;
        }

        public UIElementCollection Groups
        {
            get { return _groups.Children; }
        }
    }

    /// <summary>A row of buttons with its Header below them.</summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
        public RibbonGroupBox()
        {
            var header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(DockPanel.DockProperty, Dock.Bottom);
            header.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(header);
            dock.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, SystemColors.ControlDarkBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 0));
            border.SetValue(Border.PaddingProperty, new Thickness(4, 2, 4, 2));
            border.AppendChild(dock);
            Template = new ControlTemplate(typeof(RibbonGroupBox)) { VisualTree = border };
            ItemsPanel = Ribbon.HorizontalPanel();
        }
    }

    /// <summary>
    /// The ribbon's File menu: a toggle button that, while IsOpen, shows its content (a
    /// BackstageTabControl) over the window below it; the button or Esc closes it, and so does its
    /// window losing activation, so a dialog opened from it does not stand under the popup.
    /// </summary>
    [ContentProperty("Panel")]
    public class Backstage : ToggleButton
    {
        private readonly Popup _popup = new Popup { StaysOpen = true, Placement = PlacementMode.Relative };

        public Backstage()
        {
            Content = "File";
            AddLogicalChild(_popup);
            _popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = this });
            _popup.Opened += (s, e) =>
            {
                // Cover the window's content below this button, which stays there to close it again.
                var content = Window.GetWindow(this)?.Content as FrameworkElement;
                if (content == null)
                    return;
                double top = TranslatePoint(new Point(0, ActualHeight), content).Y;
                _popup.PlacementTarget = content;
                _popup.VerticalOffset = top;
                _popup.Width = content.ActualWidth;
                _popup.Height = System.Math.Max(content.ActualHeight - top, 0);
            };
            _popup.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                    IsOpen = false;
            };
            Loaded += (s, e) =>
            {
                var window = Window.GetWindow(this);
                if (window == null)
                    return;
                window.Deactivated -= CloseOnDeactivated;
                window.Deactivated += CloseOnDeactivated;
            };
        }

        private void CloseOnDeactivated(object sender, System.EventArgs e)
        {
            IsOpen = false;
        }

        public bool IsOpen
        {
            get { return IsChecked == true; }
            set { IsChecked = value; }
        }

        public UIElement Panel
        {
            get { return _popup.Child; }
            set { _popup.Child = value; }
        }

        protected override System.Collections.IEnumerator LogicalChildren
        {
            get { return new object[] { Content, _popup }.GetEnumerator(); }
        }
    }

    /// <summary>Backstage tabs listed down the left side; Buttons among them stand as plain entries.</summary>
    public class BackstageTabControl : TabControl
    {
        public BackstageTabControl()
        {
            TabStripPlacement = Dock.Left;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }
    }

    public class BackstageTabItem : TabItem
    {
    }

    /// <summary>Ribbon button showing its Header; a click inside the backstage closes the backstage before the button acts.</summary>
    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(Button), new PropertyMetadata((d, e) => ((Button)d).Content = e.NewValue));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        protected override void OnClick()
        {
            for (DependencyObject parent = this; parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                var backstage = parent as Backstage;
                if (backstage != null)
                {
                    backstage.IsOpen = false;
                    break;
                }
            }
            base.OnClick();
        }
    }

    /// <summary>A button (Header, Command) with a drop-down menu of its MenuItems beside it.</summary>
    [ContentProperty("Items")]
    public class SplitButton : ContentControl
    {
        private readonly System.Windows.Controls.Button _button = new System.Windows.Controls.Button();
        private readonly System.Windows.Controls.MenuItem _dropDown = new System.Windows.Controls.MenuItem { Header = "\u25BE" };

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(SplitButton));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(SplitButton));

        public SplitButton()
        {
            _button.SetBinding(ContentProperty, new Binding("Header") { Source = this });
            _button.SetBinding(System.Windows.Controls.Button.CommandProperty, new Binding("Command") { Source = this });
            var menu = new System.Windows.Controls.Menu();
            menu.Items.Add(_dropDown);
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(_button);
            row.Children.Add(menu);
            Content = row;
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ItemCollection Items
        {
            get { return _dropDown.Items; }
        }
    }

    public class MenuItem : System.Windows.Controls.MenuItem
    {
    }
}
