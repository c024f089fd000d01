/*
 * Shifts each character by an amount taken cyclically from the pass phrase plus an appended
 * internal salt, keeping results within 0–255. Decode reverses Encode when both use the same pass
 * phrase.
 */
using System.Text;

namespace IXRARIX.Licensing
{
    class SimpleEncrypt
    {
        string mPassPhrase;
        string mInternalSalt;
        int mIndex;
        
        internal SimpleEncrypt(string passPhrase)
        {
            mInternalSalt = "<INTERNAL_SALT>";
            mPassPhrase = passPhrase + mInternalSalt;
            mIndex = 0;
    }

        internal string Encode(string plainText)
        {
            // Resetting the position lets one instance encode repeatedly; without it, a later call
            // would start mid-phrase and no longer line up with Decode.
            mIndex = 0;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < plainText.Length; i++)
            {
                char c = plainText[i];
                int shift = offset();
                // Masking wraps the sum: 250 with shift 10 becomes 4, and Decode computes 4 minus
                // 10, masked, giving 250 again; characters above 255 lose their high bits and do
                // not round-trip.
                char cc = (char)((c + shift) & (255));
                sb.Append(cc);
            }

            return sb.ToString();
        }

        internal string Decode(string codedText)
        {
            if (codedText.Length <= 0)
            {
                return "";
            }

            mIndex = 0;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < codedText.Length; i++)
            {
                char c = codedText[i];
                int shift = offset();
                char cc = (char)((c - shift) & (255));
                sb.Append(cc);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the current phrase character's code, using 3 instead for any code above 75 ('A',
        /// 65, shifts by 65, but 'a', 97, by 3), then advances and wraps the position.
        /// </summary>
        private int offset()
        {
            int offset = mPassPhrase[mIndex];
            if (offset > 75)
            {
                offset = 3;
            }
            mIndex++;
            if (mIndex >= mPassPhrase.Length)
            {
                mIndex = 0;
            }
            return offset;
        }

    }
}
