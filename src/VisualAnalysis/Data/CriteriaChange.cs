using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.FormManager.Settings;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Container of differences between two Visual Analysis Criteria.  Must reference to a valid VACriteria prior to use.
    /// </summary>
    public class CriteriaChange : Change
    {
        /// <summary>
        /// Members run from the widest redo to none; GetLevel returns the first stage whose
        /// settings differ, so each level implies every later stage is redone too.
        /// </summary>
        public enum PipelineLevel
        {
            Model,
            Loads,
            Design,
            Nothing
        }

        /// <summary>
        /// Fields are readonly and set once in the constructor, so a CriteriaChange is a fixed
        /// snapshot of one comparison.
        /// </summary>
        readonly PipelineLevel  level;
        readonly bool           verticalDirection;
        readonly bool           memberLocation;
        readonly bool           changedConnections;

        /// <summary>
        /// Gets the pipeline level of change.
        /// </summary>
        public PipelineLevel Level { get { return this.level; } }

        /// <summary>
        /// Gets true if there's vertical direction changes between original and compared VACriteria.
        /// </summary>
        public bool VerticalDirection { get { return this.verticalDirection; } }

        /// <summary>
        /// Gets true if there's beam top changes at nodes between original and compared VACriteria.
        /// </summary>
        public bool MemberLocation { get { return this.memberLocation; } }

        /// <summary>
        /// Gets if connections should be updated due to change.
        /// </summary>
        public bool ChangedConnections { get { return this.changedConnections; } }

        /// <summary>
        /// Constructor accepts two criteria objects to compare and return compared results.
        /// </summary>
        public CriteriaChange(VACriteria original, VACriteria template) : base(ChangeType.Criteria)
        {
            // Both criteria are dereferenced below, so each must be non-null before any comparison
            // runs.
            Debugging.AssertObject(original, "original sent to CriteriaChange");
            Debugging.AssertObject(template, "template sent to CriteriaChange");

            // The level covers only the Model, Load, Analysis and Design comparisons; vertical
            // direction, member placement and connection design are reported separately and never
            // raise or lower it.
            this.level = GetLevel(original, template);

            // pipeline changes of vertical direction
            this.verticalDirection = !(original.VerticalDirection == template.VerticalDirection);

            // pipeline changes of member location
            this.memberLocation = original.BeamTopAtNodes != template.BeamTopAtNodes || (original.IgnoreOffsets != template.IgnoreOffsets);

            // pipeline changes of enable connection design check box.
            this.changedConnections = !(original.EnableConnectionDesign == template.EnableConnectionDesign);
        }

        ///////////////////////////////////////
        /// ^^^^^^^^^^^Properties^^^^^^^^^^^
        ///////////////////////////////////////

        /// <summary>
        /// Gets the pipeline level of change between original and compared VACriteria.
        /// </summary>
        private static PipelineLevel GetLevel(VACriteria a, VACriteria b)
        {
            // Default to model only change, which means to 
            //  re-generate almost everything in the pipeline.
            PipelineLevel level = PipelineLevel.Model;

            // If the model changes are false, return from model change 
            //  directly.
            if (a.ModelEqual(b))
            {
                // If not updated model, check if the load is changed.
                level = PipelineLevel.Loads;

                // If the load is not changed, check if the anlysis setting is 
                //  the same.
                if (a.LoadEqual(b) && a.AnalysisEqual(b))
                {
                    // If anlysis setting didn't change, check if the 
                    //  design settings are changed.
                    level = PipelineLevel.Design;

                    // If criteria objects are equalized, nothing needs to be 
                    //  changed, simply return from here.
                    if (a.DesignEqual(b))
                    {
                        // Nothing is reached only when model, load, analysis and design all match.
                        level = PipelineLevel.Nothing;
                    }
                }
            }

            // Example: equal models, equal loads, but differing analysis settings give Loads, not
            // Design, because analysis changes share the load branch.
            return level;
        }
    }
}
