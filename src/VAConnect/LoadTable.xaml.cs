/*
 * Lists the project's loads in a grid whose columns are built at run time by reflection over the
 * browsable properties of the project's load type. Each load is wrapped in a DynamicReaction. Each
 * column binds by property name, and the wrapper answers that name with the load's display value
 * instead of the raw property. OnChange rebuilds the columns only for window changes and raises
 * Loads on every call, so the grid re-reads fresh wrappers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;
using System.Windows.Data;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public partial class LoadTable : UserControl, INotifyPropertyChanged
    {
        public LoadTable()
        {
            // DataContext is set before InitializeComponent so that bindings created from the
            // markup resolve against this control straight away.
            this.DataContext = this;
            InitializeComponent();
            SetColumns();
        }

        /// <summary>
        /// Each read builds a new array of wrappers, so every Loads notification hands the grid new
        /// row objects.
        /// </summary>
        public IEnumerable<object> Loads { get { return VAC.Controller.Project.UILoads.Select(l => new DynamicReaction(l)).ToArray(); } }

        public virtual void OnChange(ChangeType changeType)
        {
            // Other change types keep the existing columns and only re-read the rows.
            if(changeType == ChangeType.Window)
            {
                SetColumns();
            }
            OnPropertyChanged("Loads");
        }

        private void SetColumns()
        {
            mLoadGrid.Columns.Clear();
            // One text column is added per browsable property, in the order the utility returns
            // them, and each binding path is the property's name.
            foreach(var info in ReflectionUtility.BrowsableProperties(VAC.Controller.Project.UILoadType))
            {
                var column = new DataGridTextColumn();
                column.HeaderStyle = SetColumnHeader(info);
                // The binding is TwoWay; the element style sets the TextBlock that shows the value:
                // centred text that takes no clicks, so they fall through to the cell.
                column.Binding = new Binding(info.Name) { ValidatesOnDataErrors = true, NotifyOnValidationError = true, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
                column.MinWidth = 70;
                var cellStyle = new Style(typeof(TextBlock));
                cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center));
                cellStyle.Setters.Add(new Setter(TextBlock.IsHitTestVisibleProperty, false));
                column.ElementStyle = cellStyle;
                mLoadGrid.Columns.Add(column);
            }
        }

        /// <summary>
        /// Builds a header style with centred content, a tooltip only when the property has a
        /// description, and a template stacking the display name over the unit label. When there is
        /// no unit label, the header shows a single line.
        /// </summary>
        private Style SetColumnHeader(PropertyInfo info)
        {
            var columnHeading = ReflectionUtility.PropertyDisplayName(info);
            var unitLabel = ReflectionUtility.UnitLabel(info);
            var tooltip = ReflectionUtility.PropertyDescription(info);
            var style = new Style(typeof(DataGridColumnHeader));
            style.Setters.Add(new Setter(DataGridColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            if (!string.IsNullOrEmpty(tooltip))
                style.Setters.Add(new Setter(DataGridColumnHeader.ToolTipProperty, tooltip));

            var myHeaderTemplate = new DataTemplate();
            myHeaderTemplate.DataType = typeof(DataGridColumnHeader);
            var myHeaderFactory = new FrameworkElementFactory(typeof(StackPanel));
            myHeaderFactory.Name = "myHeaderFactory";

            myHeaderFactory.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);

            // Create the TextBlock
            var heading = new FrameworkElementFactory(typeof(TextBlock));
            heading.SetValue(TextBlock.TextProperty, columnHeading);
            heading.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);

            myHeaderFactory.AppendChild(heading);
            if (!string.IsNullOrEmpty(unitLabel))
            {
                // Second stacked textblock
                var unitHeading = new FrameworkElementFactory(typeof(TextBlock));
                unitHeading.SetValue(TextBlock.TextProperty, unitLabel);
                unitHeading.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);

                myHeaderFactory.AppendChild(unitHeading);
            }

            myHeaderTemplate.VisualTree = myHeaderFactory;

            //Set the content of header
            style.Setters.Add(new Setter(DataGridColumnHeader.ContentTemplateProperty, myHeaderTemplate));

            return style;
        }


        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // This is a no-op when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    internal class DynamicReaction : System.Dynamic.DynamicObject
    {
        UILoad mWrappedReaction;
        public DynamicReaction(UILoad reaction)
        {
            Debugging.AssertObject(reaction, "reaction sent to DynamicReaction");
            mWrappedReaction = reaction;
        }

        /// <summary>
        /// Any member name the binding asks for is answered with the wrapped load's display string.
        /// The call always returns true, so the binding never fails at this level. The property
        /// lookup below feeds only the assertion.
        /// </summary>
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            string name = binder.Name;
            var property = mWrappedReaction.GetType().GetProperty(name);
            Debugging.AssertCondition(property != null && property.CanRead, "property does not exist or is not readable");
            result = mWrappedReaction.DisplayValue(name, false);
            return true;
        }
    }
}
