/*
 * Two builders for the columns above and below a splice, which behave as BeamBuilder except that
 * both constructors hide the offset setting and each reports its own category.
 */
using System.ComponentModel;

namespace IXRARIX.VAConnect.ColumnSplice
{
	public class UpperColumnBuilder : BeamBuilder
	{
		public UpperColumnBuilder()
		{
			ShowOffset = false;
		}

		public UpperColumnBuilder(Beam column) : base(column)
		{
			ShowOffset = false;
		}

		[Browsable(false)]
		public override string CATEGORY_NAME => "Upper Column";
	}

	public class LowerColumnBuilder : BeamBuilder
	{
		public LowerColumnBuilder()
		{
			ShowOffset = false;
		}

		public LowerColumnBuilder(Beam column) : base(column)
		{
			ShowOffset = false;
		}

		[Browsable(false)]
		public override string CATEGORY_NAME => "Lower Column";
	}
}
