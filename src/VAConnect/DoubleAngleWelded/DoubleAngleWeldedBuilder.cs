/*
 * Mutable, editable counterpart of DoubleAngleWelded: the attributes on each property give the
 * editor its category, label, description, units and format. The parameterless constructor fills
 * in defaults, the copy constructor copies from an immutable instance, and ToImmutable takes a
 * snapshot of the current values. Write and Read handle the same fields in the same order, with
 * the revision number before and after them, so a new field must go into both at the same
 * position. The nested Weld class wraps each weld builder so that all its properties show under
 * one fixed category and UseTwo stays on and hidden.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using Utility = IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWelded;

public class DoubleAngleWeldedBuilder : Builder, IBuildSteel
{
    /// <summary>
    /// Written at the start and at the end of each record. Read checks the leading value through
    /// ReadFile.CheckVersion and passes the result to DoubleCheckVersion after the last field.
    /// </summary>
    private const int REVISION = 20240227;

    private string mName;
    private double mLength;
    private double mTogetherLegLength;
    private double mOutstandingLegLength;
    private double mThickness;
    private double mSeparation;
    private double mFy;
    private double mFu;
    private WeldBuilder mBeamFilletWeld;
    private WeldBuilder mSupportFilletWeld;
    private bool mWeldAngleBottom = false;

    /// <summary>
    /// Length 6.0, legs 3.5 and 4.0 and separation 0.3 are fixed here. Thickness, Fy and Fu are
    /// read from DAWPreferences when the builder is created, so later preference changes do not
    /// reach builders that already exist.
    /// </summary>
    public DoubleAngleWeldedBuilder() : base(false)
    {
        Name = "Double Angle Welded";
        Length = 6.0;
        TogetherLegLength = 3.5;
        OutstandingLegLength = 4.0;
        Thickness = DAWPreferences.DoubleAngleThickness.DoubleValue;
        Separation = 0.3;
        Fy = DAWPreferences.DoubleAngleFy.DoubleValue;
        Fu = DAWPreferences.DoubleAngleFu.DoubleValue;
        BeamFilletWeld = new Weld("Beam Weld");
        SupportFilletWeld = new Weld("Support Weld");
        WeldAngleBottom = false;
    }
    /// <summary>
    /// Each immutable weld is wrapped in a new Weld with its category label, so the two weld
    /// builders can be edited without touching doubleAngle.
    /// </summary>
    public DoubleAngleWeldedBuilder(DoubleAngleWelded doubleAngle) : base(doubleAngle)
    {
        Name = doubleAngle.Name;
        Length = doubleAngle.Length;
        TogetherLegLength = doubleAngle.TogetherLegLength;
        OutstandingLegLength = doubleAngle.OutstandingLegLength;
        Thickness = doubleAngle.Thickness;
        Separation = doubleAngle.Separation;
        Fy = doubleAngle.Fy;
        Fu = doubleAngle.Fu;
        BeamFilletWeld = new Weld(doubleAngle.BeamFilletWeld, "Beam Weld");
        SupportFilletWeld = new Weld(doubleAngle.SupportFilletWeld, "Support Weld");
        WeldAngleBottom = doubleAngle.WeldAngleBottom;
    }

    /// <summary>
    /// Each weld builder is turned into a FilletWeld through its own ToImmutable, so the result
    /// holds weld values and not these builder instances.
    /// </summary>
    public DoubleAngleWelded ToImmutable() => new DoubleAngleWelded(Selected, Name, Length, TogetherLegLength, OutstandingLegLength, Thickness, Separation, Fy, Fu, BeamFilletWeld.ToImmutable(), SupportFilletWeld.ToImmutable(), WeldAngleBottom);

    [Category("Double Angle")]
    public string Name
    {
        get => mName;
        set => mName = value;
    }

    [Category("Double Angle")]
    [DisplayName("Angle Length")]
    [Description("Double angle overall length. Calculated to fit other specified values.")]
    [Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    public double Length
    {
        get => mLength;
        set => mLength = value;
    }
    [Category("Double Angle")]
    [DisplayName("Leg @ Beam")]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    [Description("Angle leg lenght at beam.")]
    [Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double TogetherLegLength
    {
        get => mTogetherLegLength;
        set => mTogetherLegLength = value;
    }
    [Category("Double Angle")]
    [DisplayName("Leg @ Support")]
    [Description("Angle leg lenght at support")]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    [Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double OutstandingLegLength
    {
        get => mOutstandingLegLength;
        set => mOutstandingLegLength = value;
    }
    [Category("Double Angle")]
    [DisplayName("Thickness")]
    [Description("Thickness of the angles")]
    [Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    public double Thickness
    {
        get => mThickness;
        set => mThickness = value;
    }
    /// <summary>
    /// Shown read-only, but still settable in code: Model.With(CopedBeam) sets it to the new beam's
    /// web thickness whenever that thickness changes.
    /// </summary>
    [Category("Double Angle")]
    [DisplayName("Separation")]
    [ReadOnly(true)]
    [Utility.Reflection.Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    [Description("Separation between two angles. Equal to the beam's web thickness.")]
    public double Separation
    {
        get => mSeparation;
        set => mSeparation = value;
    }
    [Category("Double Angle")]
    [DisplayName("Fy")]
    [Format(ETUnitFormat.NICE_UNIT, -1)] 
    [Description("Yield stress of the double angle")]
    [Utility.Reflection.Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Fy
    {
        get => mFy;
        set => mFy = value;
    }
    [Category("Double Angle")]
    [DisplayName("Fu")]
    [Description("Ultimate stress of the double angle")]
    [Format(ETUnitFormat.NICE_UNIT, -1)]
    [Utility.Reflection.Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Fu
    {
        get => mFu;
        set => mFu = value;
    }
    [Category("Double Angle")]
    [DisplayName("Material Database")]
    [Description("Pick a steel material from the material database.")]
    [DialogControl]
    public string MaterialDatabaseDialog => "Show";

    /// <summary>
    /// This category string matches the one given to the Weld wrapper in both constructors, so the
    /// nested weld properties appear under the same heading.
    /// </summary>
    [Category("Beam Weld")]
    public WeldBuilder BeamFilletWeld
    {
        get => mBeamFilletWeld;
        set => mBeamFilletWeld = value;
    }
    [Category("Support Weld")]
    public WeldBuilder SupportFilletWeld
    {
        get => mSupportFilletWeld;
        set => mSupportFilletWeld = value;
    }
    [Category("Support Weld")]
    [BooleanText("Yes", "No")]
    [DisplayName("Weld Bottom of Angles?")]
    [Description("Weld the bottom of the angles to the support?")]
    public bool WeldAngleBottom
    {
        get => mWeldAngleBottom;
        set => mWeldAngleBottom = value;
    }

    /// <summary>
    /// Field order: revision, base data, name, six doubles from Length to Fu, beam weld, support
    /// weld, bottom flag, revision. Read must follow exactly this order.
    /// </summary>
    public override void Write(BinaryWriter stream)
    {
        stream.Write(REVISION);
        base.Write(stream);

        stream.Write(Name);
        stream.Write(Length);
        stream.Write(TogetherLegLength);
        stream.Write(OutstandingLegLength);
        stream.Write(Thickness);
        stream.Write(Separation);
        stream.Write(Fy);
        stream.Write(Fu);

        // Each weld writes its own fields inline, so the weld layout is part of this record's
        // layout.
        BeamFilletWeld.Write(stream);
        SupportFilletWeld.Write(stream);
        stream.Write(WeldAngleBottom);
        stream.Write(REVISION);
    }

    public override void Read(BinaryReader stream)
    {
        int checkRevision = ReadFile.CheckVersion(stream, nameof(DoubleAngleWeldedBuilder), REVISION);
        base.Read(stream);

        Name = stream.ReadString();
        Length = stream.ReadDouble();
        TogetherLegLength = stream.ReadDouble();
        OutstandingLegLength = stream.ReadDouble();
        Thickness = stream.ReadDouble();
        Separation = stream.ReadDouble();
        Fy = stream.ReadDouble();
        Fu = stream.ReadDouble();

        // The welds are read into the existing Weld wrappers instead of new objects, so their
        // category labels and UseTwo setting survive a load.
        BeamFilletWeld.Read(stream);
        SupportFilletWeld.Read(stream);
        WeldAngleBottom = stream.ReadBoolean();
        ReadFile.DoubleCheckVersion(stream, checkRevision);
    }

    private class Weld : WeldBuilder
    {
        private readonly string mCategory;
        public Weld(string category) : base()
        {
            // Forced on here and hidden by Visible, so the user can never turn it off.
            UseTwo = true;
            mCategory = category;
        }
        public Weld(FilletWeld weld, string category) : base(weld)
        {
            UseTwo = true;
            mCategory = category;
        }

        /// <summary>
        /// Only UseTwo is hidden; every other property falls back to the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(UseTwo))
            {
                return false;
            }
            return base.Visible(propertyName, categoryName);
        }
        /// <summary>
        /// Ignores propertyName and returns the same category for every property of this weld.
        /// </summary>
        public override string Category(string propertyName)
        {
            return mCategory;
        }
    }
};
