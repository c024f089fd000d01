/*
 * Holds the moisture, temperature and adjustment-factor settings of a wood connection in mutable
 * form, so they can be edited and then frozen back into an immutable CParameters. The constructor
 * copies the four values from a CParameters and ToImmutable builds a new one from their current
 * state. The CM and Ct option and value properties keep no fields of their own. Each reads from
 * the shared Factors object, and each change replaces Factors with a new CFactorData. Visible and
 * EnumConverter tell the display which values to show and how to name enum choices. Write and Read
 * move the same fields, in the same order, between two version markers.
 */
using System;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VAConnect.Design.Wood
{
	public abstract class BaseCParametersBuilder : UIObject
	{
		private const int VERSION = 20200220;

		/// <summary>
		/// Copies each value out of the immutable parameters, so edits made here never reach the
		/// source until ToImmutable builds a fresh CParameters.
		/// </summary>
		protected BaseCParametersBuilder(CParameters parameters)
		{
			Factors            = parameters.Factors;
			FabricationMoisture = parameters.FabricationMoisture;
			ServiceMoisture     = parameters.ServiceMoisture;
			Temperature         = parameters.Temperature;
		}

		public CParameters ToImmutable()
		{
			return new CParameters(Factors, FabricationMoisture, ServiceMoisture, Temperature);
		}

		private CFactorData factors;
		private WoodMoisture fabricationMoisture;
		private WoodMoisture serviceMoisture;
		private WoodTemp Temp;


		[Browsable(false)]
		public CFactorData Factors
		{
			get { return factors; }
			set { factors = value; }
		}

		[DisplayName("Moisture at Fabrication")]
		[Category(MOISTTEMP)]
		[Description("Select the moisture condition at the time of fabrication.\r\nThis will influence the Wet Service Factor (CM).")]
		public WoodMoisture FabricationMoisture
		{
			get { return fabricationMoisture; }
			set { fabricationMoisture = value; }
		}

		[Category(MOISTTEMP)]
		[DisplayName("Moisture In-Service")]
		[Description("Select the moisture condition for In-Service conditions.\r\nThis will influence the Wet Service Factor (CM) and the Temperature Factor (Ct).")]
		public WoodMoisture ServiceMoisture
		{
			get { return serviceMoisture; }
			set { serviceMoisture = value; }
		}

		[Category(MOISTTEMP)]
		[DisplayName("Temp. Range")]
		[Description("Specify the extreme temperature conditions which will influence the Temperature Factor (Ct).  See NDS 11.3.4.")]
		public WoodTemp Temperature
		{
			get { return Temp; }
			set { Temp = value; }
		}

		[DisplayName("CM - Wet Service Factor")]
		[Category(MOISTTEMP)]
		[Description(CFACTOROPTION)]
		public CFactorOption CMOption
		{
			// Reads through Factors, so Factors must be set before any option or value property is
			// touched.
			get { return Factors.Info(ConnectionCFactor.CM).UseOption; }
			set
			{
				// Skips rebuilding Factors when the option is unchanged. This matters because
				// choosing Override again would go through OverrideCFactor and reset an entered
				// value to 1.0.
				if (CMOption != value)
				{
					Factors = CFactorUsingOption(ConnectionCFactor.CM, value);
				}
			}
		}

		[DisplayName(" CM")]
		[Category(MOISTTEMP)]
		[Description("The value to use for the wet service factor, CM.")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double CM
		{
			// When the factor's Info has no Value, the property shows 1. For example, a factor set
			// to Calculate with no stored value reads as 1.0.
			get { return (Factors.Info(ConnectionCFactor.CM).Value) ?? 1; }
			set
			{
				// Any change to the value also switches the factor to Override, even if it was
				// Ignore or Calculate before. Setting CM to 0.7 stores Override(0.7) in a new
				// Factors.
				if (!DoubleUtility.Equals(CM, value))
				{
					Factors = SetOverriddenCFactor(ConnectionCFactor.CM, value);
				}
			}
		}

		[DisplayName("Ct - Temperature Factor")]
		[Category(MOISTTEMP)]
		[Description(CFACTOROPTION)]
		public CFactorOption CtOption
		{
			get { return Factors.Info(ConnectionCFactor.Ct).UseOption; }
			set
			{
				if (CtOption != value)
				{
					Factors = CFactorUsingOption(ConnectionCFactor.Ct, value);
				}
			}
		}

		[DisplayName(" Ct")]
		[Category(MOISTTEMP)]
		[Description("The value to use for the temperature factor, Ct.")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double Ct
		{
			// Mirrors CM for the temperature factor: it shows 1 when there is no Value, and a
			// change forces Override with the new number.
			get { return (Factors.Info(ConnectionCFactor.Ct).Value) ?? 1; }
			set
			{
				if (!DoubleUtility.Equals(Ct, value))
				{
					Factors = SetOverriddenCFactor(ConnectionCFactor.Ct, value);
				}
			}
		}

		public const string MOISTTEMP = "Moisture & Temperature";
		protected const string CFACTOROPTION = "Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.";

		/// <summary>
		/// Built once on first use and shared by every instance, whatever the subclass. Each map
		/// pairs an enum value with the display name from WoodParameterEnums.Name.
		/// </summary>
		private static readonly Lazy<System.Collections.Generic.IReadOnlyDictionary<string, Enum>> mWoodMoistureMap = MakeLazyMap(WoodParameterEnums.WoodMoistures, m => WoodParameterEnums.Name(m));
		private static readonly Lazy<System.Collections.Generic.IReadOnlyDictionary<string, Enum>> mTempRangeMap = MakeLazyMap(WoodParameterEnums.WoodTemps, t => WoodParameterEnums.Name(t));
		protected static readonly Lazy<System.Collections.Generic.IReadOnlyDictionary<string, Enum>> mCFactorOptionsMap = MakeLazyMap(WoodParameterEnums.CFactorOptions, cf => WoodParameterEnums.Name(cf));
		/// <summary>
		/// Used on CFactor options tabs, where the factor can only be set to Ignore or Override
		/// </summary>
		protected static readonly System.Collections.Generic.IReadOnlyDictionary<string, Enum> mCFactorOptionsMap_NoCalc = new System.Collections.Generic.Dictionary<string, Enum>
		{
			{ "Ignore", CFactorOption.Ignore },
			{ "Override", CFactorOption.Override }
		};


		/// <summary>
		/// Both moisture properties share one map, and CMOption and CtOption share the full option
		/// map. Any other property name falls through to the base class.
		/// </summary>
		public override System.Collections.Generic.IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == nameof(FabricationMoisture))
				return mWoodMoistureMap.Value;
			if (propertyName == nameof(ServiceMoisture))
				return mWoodMoistureMap.Value;
			if (propertyName == nameof(Temperature))
				return mTempRangeMap.Value;

			if (propertyName == nameof(CMOption) || propertyName == nameof(CtOption))
				return mCFactorOptionsMap.Value;

			return base.EnumConverter(propertyName);
		}


		#region C Factors

		/// <summary>
		/// Turns a chosen option into a new CFactorData without assigning it; the caller stores the
		/// result in Factors. Override starts the value at 1.0. An enum value with no case throws.
		/// </summary>
		protected CFactorData CFactorUsingOption(ConnectionCFactor factor, CFactorOption option)
		{
			switch (option)
			{
				case CFactorOption.Ignore:
					return SetCFactor(factor, CFactorInfo.Ignore);
				case CFactorOption.Calculate:
					return SetCFactor(factor, CFactorInfo.Calculate);
				case CFactorOption.Override:
					return OverrideCFactor(factor, true);
				default:
					throw new IXRARIXException("was a new ConnectionCFactorOption added?");
			}
		}

		/// <summary>
		/// Returns new data and leaves the current Factors untouched, because WithOverride never
		/// changes the instance it is called on.
		/// </summary>
		private CFactorData SetCFactor(ConnectionCFactor factor, CFactorInfo info)
		{
			return Factors.WithOverride(factor, info);
		}

		/// <summary>
		/// When ovrRide is false the factor goes back to Calculate. The only call here passes true.
		/// </summary>
		private CFactorData OverrideCFactor(ConnectionCFactor factor, bool ovrRide)
		{
			if (!ovrRide)
			{
				return SetCFactor(factor, CFactorInfo.Calculate);
			}
			return SetOverriddenCFactor(factor, 1.0);
		}

		protected CFactorData SetOverriddenCFactor(ConnectionCFactor factor, double value)
		{
			return SetCFactor(factor, CFactorInfo.Override(value));
		}

		protected bool IsOverride(ConnectionCFactor factor)
		{
			return Factors.IsFactorOverriden(factor);
		}


		#endregion

		#region iFileIOable


		/// <summary>
		/// The CM and Ct numbers are shown only while their factor is set to Override, so a value
		/// can be typed only after Override is chosen.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == nameof(CM))
				return IsOverride(ConnectionCFactor.CM);
			if (propertyName == nameof(Ct))
				return IsOverride(ConnectionCFactor.Ct);

			return base.Visible(propertyName, categoryName);
		}

		/// <summary>
		/// The field order is: version, Factors block, three enums each as a 16-bit short, then
		/// version again. Read must use exactly this order, and the trailing version lets Read
		/// confirm it consumed the whole block.
		/// </summary>
		public void Write(BinaryWriter stream)
		{
			stream.Write(VERSION);
			Factors.Write(stream);
			stream.Write((short) FabricationMoisture);
			stream.Write((short) ServiceMoisture);
			stream.Write((short) Temperature);
			stream.Write(VERSION);
		}
        
		public void Read(BinaryReader stream)
		{
			// The type name and expected VERSION go to CheckVersion. The version it returns is
			// handed to DoubleCheckVersion only after every field has been read.
			int version = ReadFile.CheckVersion(stream, nameof(BaseCParametersBuilder), VERSION);
			
			// The CFactorData stream constructor consumes its own version-framed block, which sits
			// before the enum shorts.
			Factors    = new CFactorData(stream);
            FabricationMoisture = (WoodMoisture) stream.ReadInt16();
            ServiceMoisture     = (WoodMoisture) stream.ReadInt16();
            Temperature         = (WoodTemp) stream.ReadInt16();

            ReadFile.DoubleCheckVersion(stream, version);
		}

		#endregion
	}
}
