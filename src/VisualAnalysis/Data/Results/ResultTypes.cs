using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// A result of a model object, which goes by that object's name.
    /// </summary>
    public abstract class Result : BaseData
    {
        protected Result(BaseData dataObject) : base(dataObject.Name)
        {
            DataObject = dataObject;
        }

        public BaseData DataObject { get; }
    }

    /// <summary>
    /// The results of one load case or combination.
    /// </summary>
    public abstract class ResultCase
    {
    }
}
