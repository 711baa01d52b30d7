/*
 * Renders a list of PropertyData as a two-column WPF grid of caption and value rows, and rebuilds
 * it each time the Properties dependency property receives a new value. BuildPropertyGrid clears
 * the grid, then calls AddAdditionalField for each item whose trimmed value is non-empty. Each
 * call appends one auto-height row, with a bold caption in column 0 and a value element in column
 * 1. UseTextBoxes, AddSplitter, UseHintForLargeData and LargeDataLimit are read only during that
 * build, so changing them later does not alter rows already shown. UseWithoutScrollViewer moves
 * the grid between the scroll viewer and the control's own content, and CopyToClipboard writes the
 * caption and value pairs as text lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.CommonInformation;


namespace NorleZo.SecureTower.UIComponents
{
    public partial class PropertyGridControl : UserControl
    {
        /// <summary>
        /// These dependency properties are registered without default metadata values, so they
        /// would otherwise start as false or 0; the constructor supplies the values the grid
        /// actually uses.
        /// </summary>
        public PropertyGridControl()
        {
            InitializeComponent();

            // The new list fires the Properties callback, but it is empty, so no rows are built;
            // setting the flags afterwards therefore loses nothing.
            Properties = new List<PropertyData>();
            UseTextBoxes = true;
            AddSplitter = true;
            UseHintForLargeData = false;
            LargeDataLimit = 150;
            // False equals the registered default, so the change callback does not run and the
            // host arrangement created by InitializeComponent stays in place.
            UseWithoutScrollViewer = false;
        }

        #region Properties

        /// <summary>
        /// The grid is rebuilt only when a different list reference is assigned; adding or removing
        /// items in the current list raises no change here.
        /// </summary>
        public static DependencyProperty PropertiesProperty = DependencyProperty.Register("Properties", typeof(List<PropertyData>), typeof(PropertyGridControl), new PropertyMetadata((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
        {
            PropertyGridControl control = o as PropertyGridControl;
            if (control == null) return;

            control.BuildPropertyGrid();
        }));

        public List<PropertyData> Properties
        {
            get
            {
                return (List<PropertyData>)GetValue(PropertiesProperty);
            }
            set
            {
                SetValue(PropertiesProperty, value);
            }
        }

        /// <summary>
        /// When true, each caption ends with ": "; the separator is applied only as rows are built.
        /// </summary>
        public static DependencyProperty AddSplitterProperty = DependencyProperty.Register("AddSplitter", typeof(bool), typeof(PropertyGridControl));

        public bool AddSplitter
        {
            get
            {
                return (bool)GetValue(AddSplitterProperty);
            }
            set
            {
                SetValue(AddSplitterProperty, value);
            }
        }

        /// <summary>
        /// True shows values in read-only, selectable TextBoxes. False uses TextBlocks, and only
        /// that path applies large-data truncation and hyperlinks for UrlPropertyData.
        /// </summary>
        public static DependencyProperty UseTextBoxesProperty = DependencyProperty.Register("UseTextBoxes", typeof(bool), typeof(PropertyGridControl));

        public bool UseTextBoxes
        {
            get
            {
                return (bool)GetValue(UseTextBoxesProperty);
            }
            set
            {
                SetValue(UseTextBoxesProperty, value);
            }
        }

        /// <summary>
        /// Only takes effect when UseTextBoxes is false. Values longer than LargeDataLimit are then
        /// cut, and the full text moves into a wrapped tooltip.
        /// </summary>
        public static DependencyProperty UseHintForLargeDataProperty = DependencyProperty.Register("UseHintForLargeData", typeof(bool), typeof(PropertyGridControl));

        public bool UseHintForLargeData
        {
            get
            {
                return (bool)GetValue(UseHintForLargeDataProperty);
            }
            set
            {
                SetValue(UseHintForLargeDataProperty, value);
            }
        }

        /// <summary>
        /// A character count that serves both as the cut point for long TextBlock values and as the
        /// line width for wrapping the tooltip.
        /// </summary>
        public static DependencyProperty LargeDataLimitProperty = DependencyProperty.Register("LargeDataLimit", typeof(Int32), typeof(PropertyGridControl));

        public Int32 LargeDataLimit
        {
            get
            {
                return (Int32)GetValue(LargeDataLimitProperty);
            }
            set
            {
                SetValue(LargeDataLimitProperty, value);
            }
        }

        /// <summary>
        /// A WPF element can have only one logical parent, so propertyGrid is always detached from
        /// its current host before it is placed in the other.
        /// </summary>
        public static DependencyProperty UseWithoutScrollViewerProperty = DependencyProperty.Register("UseWithoutScrollViewer", typeof(bool), typeof(PropertyGridControl), new PropertyMetadata((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
        {
            PropertyGridControl control = o as PropertyGridControl;
            if (control == null) return;

            bool useWithoutScrollViewer = (bool)e.NewValue;

            if (useWithoutScrollViewer)
            {
                control.scrollViewer.Visibility = System.Windows.Visibility.Hidden;
                // Clearing the scroll viewer's content releases propertyGrid, so it can become the
                // control's direct content without a parent conflict.
                control.scrollViewer.Content = null;
                control.Content = control.propertyGrid;
            }
            else
            {
                control.scrollViewer.Visibility = System.Windows.Visibility.Visible;
                control.Content = null;
                // The scroll viewer becomes the control's content first, which detaches
                // propertyGrid from the control; only then is propertyGrid placed back inside the
                // scroll viewer.
                control.Content = control.scrollViewer;
                control.scrollViewer.Content = control.propertyGrid;
            }
        }));

        public bool UseWithoutScrollViewer
        {
            get
            {
                return (bool)GetValue(UseWithoutScrollViewerProperty);
            }
            set
            {
                SetValue(UseWithoutScrollViewerProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Each child is placed with RowDefinitions.Count - 1, which is the row just added. This
        /// depends on BuildPropertyGrid having cleared the rows, so that the third call, for
        /// example, fills row 2.
        /// </summary>
        private void AddAdditionalField(PropertyData data)
        {
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = GridLength.Auto;
            propertyGrid.RowDefinitions.Add(rowDefinition);

            // Caption
            var caption = new TextBlock()
            {
                Text = data.Caption + (AddSplitter ? ": " : string.Empty),
                Margin = new Thickness(1),
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Black
            };
            propertyGrid.Children.Add(caption);
            Grid.SetRow(caption, propertyGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(caption, 0);

            // Value
            if (UseTextBoxes)
            {
                // IP address values get a nested grid with three columns. Column 0 is a TextBox
                // showing the resolved name, while columns 1 and 2 hold an animated icon and a
                // status text that follow ResolvingInProgress.
                if (data is IPAddressPropertyData)
                {
                    Grid grid = new Grid();
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    var progress = new AnimatedGifImage()
                    {
                        Source = new BitmapImage(Images.Image16_IndexUpdate),
                    };
                    // A single Binding is shared by both targets, and each target gets data as its
                    // DataContext so the path resolves against this item. With no converter,
                    // ResolvingInProgress must already supply a Visibility value.
                    var visibilityBinding = new Binding("ResolvingInProgress") { Mode = BindingMode.OneWay };
                    progress.SetBinding(VisibilityProperty, visibilityBinding);
                    progress.DataContext = data;
                    grid.Children.Add(progress);
                    Grid.SetColumn(progress, 1);

                    var progressText = new TextBlock()
                    {
                        Text = "Resolving IP address...",
                        Margin = new Thickness(2, 1, 1, 1),
                        VerticalAlignment = VerticalAlignment.Center,
                        Foreground = Brushes.Black
                    };
                    progressText.SetBinding(VisibilityProperty, visibilityBinding);
                    progressText.DataContext = data;
                    grid.Children.Add(progressText);
                    Grid.SetColumn(progressText, 2);

                    TextBox value = new TextBox()
                    {
                        Margin = new Thickness(1),
                        IsReadOnly = true,
                        BorderBrush = Brushes.Transparent,
                        AcceptsReturn = true,
                        VerticalAlignment = VerticalAlignment.Center,
                        MaxHeight = 120,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                        TextWrapping = TextWrapping.Wrap,
                    };
                    // The text comes from ResolvedName rather than Value, and it follows that
                    // property's changes when the source raises notifications.
                    var textBinding = new Binding("ResolvedName") { Mode = BindingMode.OneWay };
                    value.SetBinding(TextBox.TextProperty, textBinding);
                    value.DataContext = data;
                    grid.Children.Add(value);
                    Grid.SetColumn(value, 0);

                    propertyGrid.Children.Add(grid);
                    Grid.SetRow(grid, propertyGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(grid, 1);
                }
                else
                {
                    // The read-only box has a transparent border, so it reads as plain text yet
                    // stays selectable. MaxHeight 120 with an automatic scroll bar keeps tall
                    // values from stretching the row.
                    TextBox value = new TextBox()
                    {
                        Text = data.Value,
                        Margin = new Thickness(1),
                        IsReadOnly = true,
                        BorderBrush = Brushes.Transparent,
                        AcceptsReturn = true,
                        VerticalAlignment = VerticalAlignment.Center,
                        MaxHeight = 120,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                        TextWrapping = TextWrapping.Wrap
                    };
                    propertyGrid.Children.Add(value);
                    Grid.SetRow(value, propertyGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(value, 1);
                }
            }
            else
            {
                TextBlock value = new TextBlock()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    MaxHeight = 120,
                    Margin = new Thickness(1),
                    Foreground = Brushes.Black,
                    TextWrapping = TextWrapping.Wrap
                };

                string valueText = data.Value;
                string valueTooltip = string.Empty;

                // With the limit at 150, a 400-character value shows its first 150 characters plus
                // "...", and the full text goes to the tooltip. A value of exactly 150 characters
                // is shown whole.
                if (UseHintForLargeData && data.Value.Length > LargeDataLimit)
                {
                    valueText = data.Value.Substring(0, LargeDataLimit) + "...";
                    // Counts the characters on the current tooltip line.
                    int counter = 0;
                    var tooltipSb = new StringBuilder();

                    // Wraps the tooltip text into lines. A leading space is skipped at the start
                    // of each line. Past the limit, a line breaks at the next comma or space. It
                    // breaks hard once the count exceeds limit + (limit / 10), for example 150 + 15
                    // = 165.
                    foreach (char c in data.Value)
                    {
                        if (counter == 0 && c == ' ')
                            continue;

                        tooltipSb.Append(c);
                        counter++;
                        if (counter > LargeDataLimit)
                        {
                            // This test runs after the append, so a comma or space that triggers a
                            // break stays at the end of the line it closes.
                            if (c == ',' || c == ' ')
                            {
                                tooltipSb.AppendLine();
                                counter = 0;
                            }
                            if (counter > LargeDataLimit + (LargeDataLimit / 10))
                            {
                                tooltipSb.AppendLine();
                                counter = 0;
                            }
                        }
                    }
                    valueTooltip = tooltipSb.ToString();
                }

                // The link text may be truncated, but NavigateUri is built from the full,
                // untruncated value.
                if (data is UrlPropertyData)
                {
                    var link = new Hyperlink(new Run(valueText))
                    {
                        NavigateUri = new Uri(data.Value, UriKind.RelativeOrAbsolute)
                    };
                    if (valueTooltip != string.Empty) link.ToolTip = valueTooltip;
                    // Clicks are handled in this preview handler, which opens the address itself.
                    link.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(link_PreviewMouseLeftButtonDown);
                    value.Inlines.Add(link);
                }
                else
                {
                    value.Text = valueText;
                    // valueTooltip is non-empty only when truncation happened, so short values get
                    // no tooltip.
                    if (valueTooltip != string.Empty) value.ToolTip = valueTooltip;
                }

                propertyGrid.Children.Add(value);
                Grid.SetRow(value, propertyGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(value, 1);
            }
        }

        /// <summary>
        /// Opens absolute link addresses through ProcessEx.StartEx. The click is marked handled in
        /// every case, so it goes no further up the element tree.
        /// </summary>
        private static void link_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                Uri navigateUri = hyperlink.NavigateUri;
                if (navigateUri != null && navigateUri.IsAbsoluteUri)
                {
                    // RelativeOrAbsolute parsing can produce a relative Uri, which has no
                    // absolute form and is not opened.
                    ProcessEx.StartEx(navigateUri.AbsoluteUri);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Copies every item in Properties, including items with blank values that the grid skips.
        /// </summary>
        public void CopyToClipboard()
        {
            CopyToClipboard(Properties);
        }

        /// <summary>
        /// Writes one "Caption: Value" line per item. The separator is always ": ", whatever
        /// AddSplitter is set to, and IP items copy Value rather than ResolvedName.
        /// </summary>
        public static void CopyToClipboard(List<PropertyData> properties)
        {
            StringBuilder clipboardText = new StringBuilder();
            foreach (var item in properties)
            {
                clipboardText.AppendLine(item.Caption + ": " + item.Value);
            }
            Clipboard.SetData(DataFormats.Text, clipboardText.ToString());
        }

        /// <summary>
        /// Called from the Properties change callback.
        /// </summary>
        private void BuildPropertyGrid()
        {
            // Clears the children and their rows, so each rebuild starts from the first row.
            if (Properties == null) return;
            propertyGrid.Children.Clear();
            propertyGrid.RowDefinitions.Clear();
            foreach (var item in Properties)
            {
                // Items whose value is only whitespace are skipped. Other values keep their
                // original spaces, because the trim is used only for this test.
                if (!String.IsNullOrEmpty(item.Value.Trim()))
                    AddAdditionalField(item);
            }
        }
    }
}
