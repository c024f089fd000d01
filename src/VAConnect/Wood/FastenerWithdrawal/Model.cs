/*
 * Holds the withdrawal connection as an immutable model of a main member, a side member and a
 * fastener, with ModelBuilder as its editable and serializable counterpart. Edits copy the model
 * through the With methods or a builder round trip. IsValid reports the first error found among
 * the three parts, and FastenerPenetration derives the usable penetration into the wood from their
 * dimensions.
 */
using System;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    public class Model: IModel
    {
        public WithdrawalMember MainMember { get; }
        public WithdrawalMember SideMember { get; }
        public WithdrawalFastener Fastener { get; }

        public Model(WithdrawalMember main, WithdrawalMember side, WithdrawalFastener fastener)
        {
            main.AssertObject("main member sent to the Model.");
            side.AssertObject("side member sent to the Model.");
            fastener.AssertObject("fastener sent to the Model.");

            MainMember = main; SideMember = side; Fastener = fastener;
        }

        #region With...
        /// <summary>
        /// Each With method builds a new Model and leaves this one unchanged.
        /// </summary>
        public Model WithMain(WithdrawalMember m) => new Model(m, SideMember, Fastener);
        public Model WithSide(WithdrawalMember s) => new Model(MainMember, s, Fastener);
        public Model WithFastener(WithdrawalFastener f) => new Model(MainMember, SideMember, f);
        #endregion

        /// <summary>
        /// Gives the same model as a fresh builder with its default members and fastener.
        /// </summary>
        public static Model Preferred() => new ModelBuilder().ToImmutable();

        public ModelBuilder ToBuilder() => new ModelBuilder(this);

		public bool HaveSelection => MainMember.Selected || SideMember.Selected || Fastener.Selected;
        public IModel UnselectAll() => ToBuilder().Tee(b => b.UnselectAll()).ToImmutable();

        /// <summary>
        /// Null means valid; the checks run main, side, then fastener, and stop at the first
        /// message.
        /// </summary>
        public string IsValid() => MainMember.IsValid() ?? SideMember.IsValid() ?? Fastener.IsValid();

        /// <summary>
        /// Determines the amount of penetration that may be used within a calculation.
        /// </summary>
        /// <returns>internal thickness of wood</returns>
        public double FastenerPenetration()
        {
            // Uses .Value on ThreadLength and TipLength, so it relies on IsValid having required
            // them for these fastener types.
            var deformedLength = Fastener.Type.HasDeformations() ? Fastener.Length - Fastener.ThreadLength.Value : 0.0;
            var penetration = Fastener.Type == WithdrawalType.LagScrew ? Fastener.Length - Fastener.TipLength.Value : Fastener.Length;

            // Returns zero when the usable length does not get past the side member, or when the
            // length outside the threads reaches through both members. Otherwise the smallest
            // limit wins: for a 3.0 fastener with no deformations and the default 3.5 main and
            // 0.625 side, the candidates are 3.0, 2.375, 3.5 and 4.125, giving 2.375.
            return penetration <= SideMember.Thickness || deformedLength >= MainMember.Thickness + SideMember.Thickness
                       ? 0.0
                       : new[]
                       {
                           penetration - deformedLength,
                           penetration - SideMember.Thickness,
                           MainMember.Thickness,
                           MainMember.Thickness + SideMember.Thickness - deformedLength
                       }.Min();
        }
    }

    public class ModelBuilder
    {
        public WithdrawalMemberBuilder Main { get; set; }
        public WithdrawalMemberBuilder Side { get; set; }
        public WithdrawalFastenerBuilder Fastener { get; set; }
        
        public ModelBuilder()
        {
            Main = new WithdrawalMemberBuilder { Name = "Main Member", IsMain = true, Thickness = 3.5, FastenerInSideGrain = true };
            Side = new WithdrawalMemberBuilder { Name = "Side Member", IsMain = false, Thickness = 0.625, FastenerInSideGrain = true };
            Fastener = new WithdrawalFastenerBuilder { };
        }

        public ModelBuilder(Model m)
        {
            Main = m.MainMember.ToBuilder();
            Side = m.SideMember.ToBuilder();
            Fastener = m.Fastener.ToBuilder();
        }

        public Model ToImmutable() => new Model(Main?.ToImmutable(), Side?.ToImmutable(), Fastener?.ToImmutable());

        public void UnselectAll() => BuilderUtilities.UnselectAll(Main, Side, Fastener);

        public void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20200630);
            // Parts are written in the order main, side, fastener, and Read must take them back in
            // that order.
            Main.WriteNull(stream);
            Side.WriteNull(stream);
            Fastener.WriteNull(stream);
            stream.Write(20200630);
        }

        public void Read(System.IO.BinaryReader stream)
        {
            const int VERSION = 20200630;
            var checkPoint = ReadFile.CheckVersion(stream, nameof(ModelBuilder), VERSION);
            Main = ReadFile.ReadNull<WithdrawalMemberBuilder>(stream);
            Side = ReadFile.ReadNull<WithdrawalMemberBuilder>(stream);
            Fastener = ReadFile.ReadNull<WithdrawalFastenerBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, checkPoint);
        }
    }
}
