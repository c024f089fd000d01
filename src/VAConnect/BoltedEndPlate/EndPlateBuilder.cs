/*
 * Holds the editable state of an end plate, shown in an attribute-driven property editor, and
 * turns it into an immutable EndPlate through ToImmutable. The Category, EnumConverter and Visible
 * overrides tell that editor how to group properties, how to label configuration choices, and when
 * to hide the stiffener. The builder always keeps a StiffenerBuilder. Configuration decides
 * whether that stiffener reaches the immutable plate. Write and Read store the fields in one fixed
 * order between two version stamps, so a change to either method must be mirrored in the other.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class EndPlateBuilder : Builder, IBuildSteel
    {
        public EndPlateBuilder()
            : base(false)
        {
            Name = "End Plate";
            LengthX = 9;
            LengthY = 28;
            Thickness = 1.25;
            Fy = 50;
            Fu = 65;
            Configuration = Model.Configuration.FourBoltUnstiffened;
            // A stiffener builder is created even for the unstiffened default, so switching
            // Configuration later has one ready to edit.
            Stiffener = new StiffenerBuilder();
        }

        public EndPlateBuilder(EndPlate endPlate, Model.Configuration configuration)
            : base(endPlate)
        {
            Name = endPlate.Name;
            LengthX = endPlate.LengthX;
            LengthY = endPlate.LengthY;
            Thickness = endPlate.Thickness;
            Fy = endPlate.Fy;
            Fu = endPlate.Fu;
            Configuration = configuration;
            // A plate without a stiffener gets a fresh default builder, so Stiffener is never null
            // after construction.
            Stiffener = endPlate.Stiffener?.ToBuilder() ?? new StiffenerBuilder(); 
        }

        public EndPlate ToImmutable()
        {
            // Unstiffened plates get a null stiffener, and Model.EndPlateConfiguration reads that
            // null back as FourBoltUnstiffened; both stiffened configurations keep it.
            return new EndPlate(Selected, Name, LengthX, LengthY, Thickness, Fy, Fu,
                Configuration == Model.Configuration.FourBoltUnstiffened ? null : Stiffener.ToImmutable());
        }

        [Browsable(false)]
        public string Name { get; set; }
        
        [Description("The width of the end plate."), Format, Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Width")]
        public double LengthX { get; set; }

        [Description("The height of the end plate."), Format, Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Height")]
        public double LengthY { get; set; }
        
        [Description("The thickness of the end plate."), Format, Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Thickness")]
        public double Thickness { get; set; }

        [Description("The yield stress of the steel material."), Format, Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Fy")]
        public double Fy { get; set; }
        
        [Description("The ultimate stress of the steel material."), Format, Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE), DisplayName("Fu")]
        public double Fu { get; set; }
        
        [Description("The end plate configuration."), DisplayName("Configuration")]
        public Model.Configuration Configuration { get; set; }
        
        public StiffenerBuilder Stiffener { get; set; } 

        [Description("Opens the IXRARIX Material Database"), DialogControl, DisplayName("Select a Material")]
        public string MaterialDatabaseDialog
        {
            get { return "Show"; }
        }
        
        public override string Category(string propertyName)
        {
            if (propertyName == "MaterialDatabaseDialog") return "IXRARIX Database";
            if (propertyName == "Configuration") return "Configuration";
            return "End Plate";
        }
        
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // Only Configuration uses the camel-case-split labels; every other property falls back
            // to the base mapping.
            return propertyName == "Configuration"
                ? mConfigurationMap.Value
                : base.EnumConverter(propertyName);
        }
        
        public override bool Visible(string propertyName, string categoryName)
        {
            // Stiffener is hidden exactly when ToImmutable would discard it, that is, for
            // FourBoltUnstiffened.
            return propertyName == "Stiffener"
                ? Configuration != Model.Configuration.FourBoltUnstiffened
                : base.Visible(propertyName, categoryName);
        }
        
        public override void Write(BinaryWriter stream)
        {
            // The version is written before and after the fields so Read can detect a stream that
            // drifted out of step.
            stream.Write(VERSION);
            base.Write(stream);
            stream.Write(Name);
            stream.Write(LengthX);
            stream.Write(LengthY);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);
            // The enum is stored as its integer value, so the order of Model.Configuration members
            // is part of the file format.
            stream.Write((int) Configuration);
            Stiffener.WriteNull(stream);
            stream.Write(VERSION);
        }

        public override void Read(BinaryReader stream)
        {
            var zReadVersion = ReadFile.CheckVersion(stream, "EndPlateBuilder", VERSION);
            base.Read(stream);
            Name = stream.ReadString();
            LengthX = stream.ReadDouble();
            LengthY = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            // Streams older than 20220628 end after Fu, so Configuration defaults to
            // FourBoltUnstiffened without consuming bytes.
            Configuration = zReadVersion < 20220628 ? Model.Configuration.FourBoltUnstiffened : (Model.Configuration) stream.ReadInt32();
            // The stiffener follows the same version rule as Configuration, giving old files a new
            // default builder.
            Stiffener = zReadVersion < 20220628 ? new StiffenerBuilder() : ReadFile.ReadNull<StiffenerBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, zReadVersion);
        }
        
        // Serialization Private Information
        private const int VERSION = 20220628; //!< Version identification to ensure reading/writing are synced

        /// <summary>
        /// Built once on first use. It maps each display label to its enum value, e.g. "Four Bolt
        /// Unstiffened" to FourBoltUnstiffened.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mConfigurationMap = UIObject.MakeLazyMap(EnumHelpers.BuildLazyCollection<Model.Configuration>().Value, i => i.ToString().SplitCamelCase());
    }
}
