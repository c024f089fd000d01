/*
 * Implements a WPF dialog that edits a concrete column's longitudinal and confining reinforcement
 * in a property inspector and hands back the edited value. The constructor wraps the incoming
 * reinforcement in a UIReinforcement, which picks a rectangular or round editor, and gives it to a
 * PrivateInspector together with SetImagePath as the change callback, so the pattern picture
 * follows the user's edits. Editor setters never change the held reinforcement in place; each
 * stores the object returned by a With... call. Result reads through the inspector to the current
 * editor, and OnOK closes with success only when that result's Error() returns null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using IXRARIX.UI.Inspector;
using Product = IXRARIX.Core.Licensing.Product;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// A Control for creating and editing a Concrete Column Reinforcement.
    /// </summary>
    public partial class ConcreteColumnReinf : Window, INotifyPropertyChanged
    {
        public ConcreteColumnReinf(Window owner,
            IColumnReinforcement reinforcement,
            bool useMetricBars)
        {
            // Makes the window its own binding source; ImageSource has no notifying setter, so
            // SetImagePath raises PropertyChanged for it by hand.
            DataContext = this;
            Owner = owner;
            InitializeComponent();
            // mInspector is created by InitializeComponent, so this has to come after it.
            // SetImagePath is passed in as the callback the inspector runs when a value changes.
            mInspector.Inspector = new PrivateInspector(
                new UIReinforcement(reinforcement, useMetricBars), 
                SetImagePath);
            mInspector.NameWidth = 175;
            // Sets the picture for the starting pattern now instead of waiting for the first
            // inspector change.
            SetImagePath();
        }

        /// <summary>
        /// Gets the Result of this Dialog.
        /// </summary>
        public IColumnReinforcement Result
        {
            // Casts back to PrivateInspector to reach the UIReinforcement. Each read returns the
            // reinforcement that the active editor holds at that moment, so edits made in the
            // inspector show up here.
            get { return (mInspector.Inspector
                          as PrivateInspector)
                          .UIReinf
                          .GetReinf(); }
        }

        private string Error
        {
            // A null message means the reinforcement is valid; OnOK relies on this.
            get { return Result.Error(); }
        }

        /// <summary>
        /// Handles the OK button click.
        /// </summary>
        public void OnOK(object sender, RoutedEventArgs e)
        {
            // On a non-null message the dialog stays open so the user can correct the values.
            // Error is evaluated once for the check and again for the message text.
            if (Error != null)
                MessageBox.Show(
                    Error,
                    Product.Information.Name,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            else
                DialogResult = true;
        }

        /// <summary>
        /// Handles the cancel button click.
        /// </summary>
        public void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The setter raises no notification itself, so assignments that should update the UI must
        /// be followed by OnPropertyChanged, as SetImagePath does.
        /// </summary>
        public string ImageSource
        {
            get => mImageSource;
            set => mImageSource = value;
        }

        private void SetImagePath()
        {
            // Maps the pattern currently chosen in the inspector to a pack URI for the matching
            // embedded picture.
            switch ((mInspector.Inspector as PrivateInspector).UIReinf.RebarPattern)
            {
                case UIReinforcement.Pattern.Rectangular:
                    ImageSource = "pack://application:,,,/VAConnect;component/Resources/ConcreteColumns/RectanglePattern.png";
                    break;
                case UIReinforcement.Pattern.Round:
                    ImageSource = "pack://application:,,,/VAConnect;component/Resources/ConcreteColumns/RoundPattern.png";
                    break;
                // Reached only by a Pattern value with no case above, so a pattern added later
                // without a picture fails here.
                default:
                    throw new IXRARIXException("Added a new UIReinforcement.Pattern");
            }
            OnPropertyChanged(nameof(ImageSource));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private string mImageSource;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Inspector over the single UIReinforcement. It keeps a typed reference so the dialog can
        /// read the pattern and result without going through the base class.
        /// </summary>
        private class PrivateInspector : NotifyInspector
        {
            private readonly UIReinforcement mObj;
            public UIReinforcement UIReinf => mObj;

            public PrivateInspector(UIReinforcement obj, System.Action onChange)
                : base(obj, onChange)
            {
                mObj = obj;
            }

            /// <summary>
            /// The inspector shows exactly one object, the UIReinforcement.
            /// </summary>
            protected override IEnumerable<UIObject> Objects => MoreLinq.SequenceOne(UIReinf);

            /// <summary>
            /// Fixed order in which categories appear: pattern first, then longitudinal bars, then
            /// confinement.
            /// </summary>
            private static readonly IEnumerable<string> mCategoryOrder =
                System.Collections.Immutable.ImmutableList<string>.Empty
                      .Add("Reinforcement Pattern")
                      .Add("Longitudinal Reinforcement")
                      .Add("Confining Reinforcement");

            protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames)
            {
                // The category names passed in are ignored. A fresh list is returned on every
                // call, so a caller that changes it cannot alter the shared static order.
                return mCategoryOrder.ToList();
            }
        }

        /// <summary>
        /// Top-level inspected object. It holds the chosen pattern and the pattern-specific editor,
        /// and GetReinf delegates to that editor.
        /// </summary>
        private class UIReinforcement : UIObject
        {
            public enum Pattern
            {
                Rectangular,
                Round,
            }

            private Pattern mPattern;
            UIBaseReinf mColumnReinf;
            public UIReinforcement(IColumnReinforcement reinforcement, bool useMetricBars)
            {
                // The pattern enum and the editor type are both chosen from IsRectanglePattern, so
                // they start out in agreement.
                mPattern = reinforcement.IsRectanglePattern() ? Pattern.Rectangular : Pattern.Round;
                BaseReinforcement = reinforcement.IsRectanglePattern()
                    ? new UIRectanglePattern(reinforcement as RectangularPattern, useMetricBars)
                    : (UIBaseReinf) new UIRoundPattern(reinforcement as RoundPattern, useMetricBars);
            }

            /// <summary>
            /// Labels shown for the Pattern choices; EnumConverter returns this map only for
            /// RebarPattern.
            /// </summary>
            private static readonly Dictionary<string, System.Enum>
                mRebarPatternDictionary = new Dictionary<string, System.Enum>
                {
                    {"Rectangular", Pattern.Rectangular},
                    {"Round", Pattern.Round}
                };

            public UIBaseReinf BaseReinforcement
            {
                get { return mColumnReinf; }
                set { mColumnReinf = value; }
            }

            internal IColumnReinforcement GetReinf()
            {
                return BaseReinforcement.GetReinforcement();
            }

            [Description("The longitudinal rebar pattern used for the column.")]
            [DisplayName("Reinforcement Pattern")]
            [Category("Reinforcement Pattern")]
            public Pattern RebarPattern
            {
                get { return mPattern; }
                set
                {
                    // Choosing the pattern already selected does nothing, so the user's bar edits
                    // are kept. A real change discards them and starts from a default layout
                    // (FourNumberSixes for rectangular, SixNumberFours for round), carrying over
                    // only the metric-bar flag.
                    if (RebarPattern != value)
                    {
                        mPattern = value;
                        BaseReinforcement = value == Pattern.Rectangular
                            ? new UIRectanglePattern(RectangularPattern.FourNumberSixes,
                            BaseReinforcement.UseMetricBars)
                            : (UIBaseReinf) new UIRoundPattern(RoundPattern.SixNumberFours,
                                BaseReinforcement.UseMetricBars);
                        // The new editor exposes a different set of properties; for example,
                        // IsSpiral exists only on the round editor and the intermediate counts
                        // only on the rectangular one.
                        InvalidateCategories();
                    }
                }
            }

            public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
            {
                return propertyName == nameof(RebarPattern) ? mRebarPatternDictionary : base.EnumConverter(propertyName);
            }

            /// <summary>
            /// Non-generic base so UIReinforcement can hold either editor in one field and read
            /// UseMetricBars when it swaps patterns.
            /// </summary>
            public abstract class UIBaseReinf : UIObject
            {
                public abstract IColumnReinforcement GetReinforcement();
                private bool mUseMetricBars;
                [Browsable(false)]
                public bool UseMetricBars
                {
                    get => mUseMetricBars;
                    protected set => mUseMetricBars = value;
                }
            }

            /// <summary>
            /// Typed editor for one reinforcement kind T. Each property setter replaces Reinf with
            /// the value returned by the matching With... call and casts it back to T.
            /// </summary>
            public abstract class UIBaseReinf<T> : UIBaseReinf where T : IColumnReinforcement
            {
                public UIBaseReinf(T reinforcement, bool useMetricBars)
                {
                    UseMetricBars = useMetricBars;
                    Reinf = reinforcement;
                }

                public override IColumnReinforcement GetReinforcement() { return Reinf; }

                private T mReinf;

                [Browsable(false)]
                public T Reinf
                {
                    get { return mReinf; }
                    protected set { mReinf = value; }
                }

                [Description("Size of longitudinal reinforcement.")]
                [Category("Longitudinal Reinforcement")]
                [DisplayName("Size")]
                public RebarSize ColumnRebarSize
                {
                    // Shared by both editors; the bar size is read from, and written to, the
                    // current reinforcement.
                    get { return Reinf.BarSize; }
                    set { Reinf = (T)Reinf.WithBarSize(value); }
                }

                [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
                [Description("The yield strength of the main longitudinal reinforcement.")]
                [DisplayName("Main Fy")]
                [Category("Longitudinal Reinforcement")]
                public double FyMain
                {
                    get { return Reinf.MainFy; }
                    set { Reinf = (T)Reinf.WithMainFy(value); }
                }

                [Category("Confining Reinforcement")]
                [Description("The size of the column confinement reinforcement.")]
                [DisplayName("Size")]
                public RebarSize ConfinementSize
                {
                    get { return Reinf.ConfinementSize; }
                    set { Reinf = (T)Reinf.WithConfinementSize(value); }
                }

                [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
                [Description("The yield strength of the confining reinforcement.")]
                [Category("Confining Reinforcement")]
                [DisplayName("Fy")]
                public double FyConfinement
                {
                    get { return Reinf.ConfinementFy; }
                    set { Reinf = (T)Reinf.WithConfinementFy(value); }
                }

                public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
                {
                    // Any property whose lower-cased name contains "size" gets the bar-size map,
                    // picked by UseMetricBars. For example, "ConfinementSize" becomes
                    // "confinementsize" and matches, so both size properties use the metric map
                    // when metric bars are on. Other properties fall back to the base converter.
                    return propertyName.ToLower().Contains("size")
                        ? (UseMetricBars ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap)
                        : base.EnumConverter(propertyName);
                }
            }

            /// <summary>
            /// Rectangular layout: corner bars plus intermediate bars on each face.
            /// </summary>
            private class UIRectanglePattern : UIBaseReinf<RectangularPattern>
            {
                public UIRectanglePattern(RectangularPattern reinforcement, bool useMetricBars)
                    : base(reinforcement, useMetricBars)
                {
                }

                [DisplayName("Total Bar Count")]
                [Description("Total number of longitudinal bars in the cross-section.")]
                [Category("Longitudinal Reinforcement")]
                public int TotalBarCount { get { return Reinf.TotalBarCount; } }

                [IntValueRange(0, false)]
                [Description("Number of intermediate bars on each local-z column face \n" +
                             "(i.e. number of bars per face, excluding the corners).")]
                [DisplayName("Intermediate Count, z face")]
                [Category("Longitudinal Reinforcement")]
                public int ZIntermediateCount
                {
                    get { return Reinf.ZIntermediateCount; }
                    // Editing this count replaces the reinforcement, so TotalBarCount then reads
                    // the new total.
                    set { Reinf = Reinf.WithZCount(value); }
                }

                [DisplayName("Intermediate Count, y face")]
                [Description("Number of intermediate bars on each local-y column face \n" +
                             "(i.e. number of bars per face, excluding the corners).")]
                [IntValueRange(0, false)]
                [Category("Longitudinal Reinforcement")]
                public int YIntermediateCount
                {
                    get { return Reinf.YIntermediateCount; }
                    set { Reinf = Reinf.WithYCount(value); }
                }

                [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
                [Description("The spacing (or pitch for spirals) of the column confinement reinforcement.")]
                [DisplayName("Spacing")]
                [Category("Confining Reinforcement")]
                public double ColumnTieSpacing
                {
                    get { return Reinf.ConfinementSpacing; }
                    // Spacing is edited in the small length unit and must be positive, as the
                    // Units attribute states.
                    set { Reinf = Reinf.WithConfinementSpacing(value) as RectangularPattern; }
                }
            }

            /// <summary>
            /// Round layout: bars are set by a total count instead of per-face counts, and
            /// confinement can be spiral.
            /// </summary>
            private class UIRoundPattern : UIBaseReinf<RoundPattern>
            {
                public UIRoundPattern(RoundPattern reinforcement, bool useMetricBars)
                    : base(reinforcement, useMetricBars)
                {
                }

                /// <summary>
                /// Unlike the rectangular editor, the total count is editable here, with 6 as the
                /// range attribute's bound.
                /// </summary>
                [IntValueRange(6, false)]
                [Description("Total number of longitudinal bars in the cross-section.")]
                [DisplayName("Total Bar Count")]
                [Category("Longitudinal Reinforcement")]
                public int TotalBarCount
                {
                    get { return Reinf.TotalBarCount; }
                    set { Reinf = Reinf.WithCount(value); }
                }

                [Description("The spacing (or pitch for spirals) of the column confinement reinforcement.")]
                [DisplayName("Spacing")]
                [Category("Confining Reinforcement")]
                [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
                public double ColumnTieSpacing
                {
                    get { return Reinf.ConfinementSpacing; }
                    set { Reinf = Reinf.WithConfinementSpacing(value) as RoundPattern; }
                }

                [Description("Is the column confinement reinforcement spiral ties?")]
                [Category("Confining Reinforcement")]
                [BooleanText("Yes", "No")]
                [DisplayName("Is Confinement Spiral")]
                public bool IsSpiral
                {
                    get { return Reinf.IsConfinementSpiral; }
                    // The flag also changes the label the inspector shows for ColumnTieSpacing;
                    // see DisplayName.
                    set { Reinf = Reinf.WithSpiralConfinement(value); }
                }

                public override string DisplayName(string propertyName)
                {
                    // With spiral confinement the spacing row is labelled "Pitch", otherwise it
                    // uses the base label. For example, after IsSpiral is set to true,
                    // ColumnTieSpacing shows as "Pitch".
                    return propertyName == nameof(ColumnTieSpacing) && IsSpiral 
                        ? "Pitch" 
                        : base.DisplayName(propertyName);
                }
            }
        }
    }
}
