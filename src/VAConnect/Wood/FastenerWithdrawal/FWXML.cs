/*
 * Supplies the XML reader for this connection type; reading a connection always returns a message
 * that XML import is unavailable, and no reaction direction maps to a degree of freedom.
 */
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    public class FWXML: XMLReader
    {
        public FWXML(string xmlFilePath, LoadManager lcManager) : base(lcManager, xmlFilePath, "WoodFastenerWithdrawalProject", "ConnectionReactions") { }

        protected override Return<IModel> ReadConnection(XElement project)
        {
            return $"XML Import is not available for the '{"WoodFastenerWithdrawalProject".SplitCamelCase()}' connection type.";
        }

        protected override GlobalDOF? ReadReactionDOF(string direction) => null;
    }
}
