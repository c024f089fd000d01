/*
 * Represents an immutable beam with an optional cope at each flange, given by a length and a
 * depth, plus a flag marking the beam as a channel. The coped, single-coped and double-coped flags
 * are derived from the two cope lengths. IsValid runs the inherited checks first, then the cope
 * rules, and returns the first failing message, or null when every rule passes. ToBuilder passes
 * the values to a mutable CopedBeamBuilder for editing.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class CopedBeam : Beam
    {
        public CopedBeam(bool selected, bool isChannel, double depth, double tdim, double ft, double fb, double wt, double fy, double fu, double offset, double ct, double dct, double cb, double dcb) : base(selected, depth, tdim, ft, fb, wt, fy, fu, offset)
        {
            IsChannel = isChannel;
            Ct = ct;
            Dct = dct;
            Cb = cb;
            Dcb = dcb;
        }

        public CopedBeamBuilder ToBuilder()
        {
            return new CopedBeamBuilder(this);
        }

        public bool IsChannel { get; }

        /// <summary>
        /// Top flange cope length
        /// </summary>
        public double Ct { get; }

        /// <summary>
        /// Top flange cope depth
        /// </summary>
        public double Dct { get; }

        /// <summary>
        /// Bottom flange cope length
        /// </summary>
        public double Cb { get; }

        /// <summary>
        /// Bottom flange cope depth
        /// </summary>
        public double Dcb { get; }
        
        /// <summary>
        /// Whether a flange counts as coped depends only on its cope length. A positive depth with
        /// zero length is not treated as a cope; IsValid rejects it.
        /// </summary>
        public bool IsTopCoped => Ct > 0.0;

        public bool IsBottomCoped => Cb > 0.0;

        public bool IsCoped => IsTopCoped || IsBottomCoped;

        public bool IsDoubleCoped => IsTopCoped && IsBottomCoped;

        /// <summary>
        /// True when exactly one flange is coped, e.g. Ct = 4 and Cb = 0.
        /// </summary>
        public bool IsSingleCoped => (IsTopCoped && !IsBottomCoped) || (IsBottomCoped && !IsTopCoped);

        public override string IsValid()
        {
            var v = base.IsValid();
            if (v != null) return v;
            if (Ct < 0) return "Top Cope Length cannot be negative";
            if (Dct < 0) return "Top Cope Depth cannot be negative";
            if (Cb < 0) return "Bottom Cope Length cannot be negative";
            if (Dcb < 0) return "Bottom Cope Depth cannot be negative";
            if (Dct > 0 && Ct.IsZero()) return "The Top Cope Depth cannot be nonzero while the Top Cope Length is zero.";
            if (Dcb > 0 && Cb.IsZero()) return "The Bottom Cope Depth cannot be nonzero while the Bottom Cope Length is zero.";
            // Example: with Depth 10, cope depths of 5 and 5 sum to 10, which exceeds the 9.9
            // limit, so the message is returned; depths of 4 and 5 pass.
            if (Dct + Dcb > 0.99 * Depth) return "The entirety of the web cannot be coped away.";
            if (IsSingleCoped && IsChannel)
            {
                return "Single coped channels are not supported by VAConnect.";
            }
            return null;
        }
    }
}
