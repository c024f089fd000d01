using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// Handles reading input from XML files specific to <see cref="WoodBoltedShearProject"/>
    /// </summary>
    public class WBSXML : XMLReader
    {
        /// <summary>
        /// Initialize with an XML file path and a <see cref="LoadManager"/>.
        /// </summary>
        /// <param name="xmlFilePath">The XML file to read from.</param>
        /// <param name="lcManager">The LoadManager to fill (usually the one on the builder).</param>
        public WBSXML(string xmlFilePath, LoadManager lcManager) : base(lcManager, xmlFilePath, "WoodBoltedShearProject", "ConnectionReactions")
        {

        }

        /// <inheritdoc/>
        protected override Return<IModel> ReadConnection(XElement project)
        {
            // Always returns the message as a failed result, so XML import never produces a model
            // for this connection type.
            return $"XML Import is not available for the '{"WoodBoltedShearProject".SplitCamelCase()}' connection type.";
        }

        /// <inheritdoc/>
        protected override GlobalDOF? ReadReactionDOF(string direction) => null;
    }
}
