using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Axis.Controls.Selection
{
    /// <summary>
    /// A <see cref="ComboBox"/> with a filter box that automatically focuses when the
    /// combo box opens.
    /// </summary>
    [TemplatePart(Name = FilterPartName, Type = typeof(FrameworkElement))]
    public class FilterableComboBox : ComboBox
    {
        #region Dependency Property Fields

        public static readonly DependencyProperty FilterTextProperty;

        public static readonly DependencyProperty ItemFilterThresholdProperty;

        public static readonly DependencyProperty FilterPropertyNameProperty;

        #endregion

        private FrameworkElement filter;

        /// <summary>
        /// Name of the filter textbox in the control template.
        /// </summary>
        private const string FilterPartName = "PART_Filter";


        #region Lifecycle and Initialization

        /// <summary>
        /// Static constructor called once when the cass is loaded.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are declared in WPF.")]
        static FilterableComboBox()
        {
            // Defaults to an empty string and binds two-way by default; every change rebuilds the
            // item filter.
            FilterTextProperty =
                DependencyProperty.Register("FilterText", 
                                            typeof(String),
                                            typeof(FilterableComboBox),
                                            new FrameworkPropertyMetadata(
                                                String.Empty, 
                                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                FilterTextChanged));

            // Default threshold is 20 items.
            ItemFilterThresholdProperty =
                DependencyProperty.Register("ItemFilterThreshold",
                                            typeof(Int32),
                                            typeof(FilterableComboBox),
                                            new PropertyMetadata(20));

            // No default, so it is null until set and the filter falls back to DisplayMemberPath,
            // then ToString.
            FilterPropertyNameProperty =
                DependencyProperty.Register("FilterPropertyName",
                                            typeof(string),
                                            typeof(FilterableComboBox));

            // Makes WPF look up a theme style keyed by this type instead of the ComboBox style;
            // that template supplies PART_Filter.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterableComboBox),
                                                                      new FrameworkPropertyMetadata(
                                                                          typeof(FilterableComboBox)));


        }

        public FilterableComboBox()
        {
        }


        /// <summary>
        /// How many items must be in the combo box before we automatically filter on items while typing.
        /// e.g. show the filter textbox if a person types a character while not dropped down.
        /// </summary>
        public Int32 ItemFilterThreshold
        {
            get { return (Int32)this.GetValue(ItemFilterThresholdProperty); }
            set { this.SetValue(ItemFilterThresholdProperty, value); }
        }

        public String FilterText
        {
            get { return (String)this.GetValue(FilterTextProperty); }
            set { this.SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// Read-only outside the class; it is set only from FilterTextChanged and is true whenever
        /// the filter text is non-empty.
        /// </summary>
        private static readonly DependencyPropertyKey AlwaysShowFilterPropertyKey =
            DependencyProperty.RegisterReadOnly("AlwaysShowFilter", typeof (Boolean), typeof (FilterableComboBox),
                                                new UIPropertyMetadata(false));
     
        public static readonly DependencyProperty  AlwaysShowFilterProperty =
            AlwaysShowFilterPropertyKey.DependencyProperty;

        public Boolean AlwaysShowFilter
        {
            get { return (Boolean)this.GetValue(AlwaysShowFilterProperty); }
            private set { this.SetValue(AlwaysShowFilterPropertyKey, value); } 
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element
        /// displays in an application. For more information, see Remarks.
        /// </summary>
        /// <remarks>
        /// Override <see cref="M:System.Windows.Controls.Control.OnApplyTemplate" /> in a derived class to be notified when the
        /// <see cref="P:System.Windows.Controls.Control.Template" /> property value changes. Despite its name,
        /// <see cref="M:System.Windows.Controls.Control.OnApplyTemplate" /> may actually be called when there is no template available. For example, any
        /// control that inherits from <see cref="T:System.Windows.Controls.Control" /> runs OnApplyTemplate when initialized, even if no
        /// <see cref="P:System.Windows.Controls.Control.Template" /> is set. <see cref="M:System.Windows.Controls.Control.OnApplyTemplate" /> is invoked when
        /// ApplyTemplate is called.
        /// </remarks>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // retrieves PART_Filter element

            FrameworkElement element = null;

            // The part is optional. If it is missing or not a FrameworkElement, the earlier value
            // of filter is kept (null at first) and auto-focus is skipped.
            if (null != (element = GetTemplateChild(FilterPartName) as FrameworkElement ))
            {
                filter = element;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.DependencyObject.Initialized" /> event. This method is invoked whenever
        /// <see cref="P:System.Windows.FrameworkElement.IsInitialized" /> is set to true internally.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // OnInitialized runs once per instance, so the handler is attached only once.
            DropDownOpened += FilterableComboBox_DropDownOpened;
        }

        /// <summary>
        /// Auto-focuses the filter when the dropdown opens, and selects all the
        /// filter text.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FilterableComboBox_DropDownOpened(Object sender, EventArgs e)
        {
            var comboBox = sender as FilterableComboBox;

            if (comboBox != null && filter != null)
            {
                if (!filter.IsLoaded)
                {
                    //The drop-down hasn't finished loading the
                    //filter box yet, so we can't focus it.
                    filter.Loaded += Filter_Loaded;
                }
                else if (filter.IsVisible)
                {
                    //The filter box is visible, so let's focus it.
                    filter.Focus();
                }
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Invoked when the filter textbox has finished loading, so we can focus it.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void Filter_Loaded(Object sender, EventArgs e)
        {
            if (filter.IsVisible)
            {
                filter.Focus();
            }

            //We only need to auto-focus the filter textbox once after it loads.
            filter.Loaded -= Filter_Loaded;
        }

        /// <summary>
        /// Callback for when the filter text property changes to handle filtering.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">Event arguments containing the new value, etc.</param>
        private static void FilterTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var combo = (FilterableComboBox) sender;

            // A null or emptied box keeps the current selection.
            if (!String.IsNullOrEmpty(combo.FilterText))
            {
                //When the user types into the FilterText box,
                //clear the selection.
                combo.SelectedItem = null;
            }

            combo.AlwaysShowFilter = !String.IsNullOrEmpty(combo.FilterText);
                
            //Set the filter function to control what items are visible in the selection.           
            combo.Items.Filter = item =>
                {
                    // Get the set property. 
                    // If both properties are set, use the FilterPropertyName.
                    string textToFilter;
                    // The named property must exist on every item's type and hold a non-null
                    // value, or GetValue or ToString throws.
                    if (combo.FilterPropertyName != null)
                    {
                        Type type = item.GetType();
                        PropertyInfo property = type.GetProperty(combo.FilterPropertyName);
                        textToFilter = property.GetValue(item, null).ToString();
                    }
                    else
                        if (!string.IsNullOrEmpty(combo.DisplayMemberPath))
                        {
                            Type type = item.GetType();
                            PropertyInfo property = type.GetProperty(combo.DisplayMemberPath);
                            textToFilter = property.GetValue(item, null).ToString();
                        }
                        else
                        {
                            textToFilter = item.ToString();
                        }

                    // Case-insensitive, culture-invariant substring match anywhere in the text:
                    // "era 1" matches "Camera 12".
                    var index = CultureInfo.InvariantCulture.CompareInfo.IndexOf(textToFilter, combo.FilterText ?? String.Empty,
                                                                                 CompareOptions.IgnoreCase);

                    return index != -1;
                };
        }

        #endregion

        public string FilterPropertyName
        {
            get { return (string)GetValue(FilterPropertyNameProperty); }
            set { SetValue(FilterPropertyNameProperty, value); }
        }
    }
}
