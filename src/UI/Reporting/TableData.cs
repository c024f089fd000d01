using System.Collections.Generic;

namespace IXRARIX.UI.Reporting
{
	/// <summary>
	/// A report table: a title, two heading lines per column, the cells row by row and a
	/// footnote. Headings and cells are filled in order: each SetHeading opens the next column,
	/// SetSubHeading gives that column its second line, each SetData fills the next cell.
	/// </summary>
	public class TableData
	{
		#region Fields

		private readonly string[,] mHeadings;
		private readonly List<string> mData = new List<string>();
		private int mHeadingCount;

		#endregion

		#region Constructors

		public TableData(string title, int columns, int rows, string footnote = null)
		{
			Title = title;
			ColumnCount = columns;
			DataRowCount = rows;
			Footnote = footnote;
			mHeadings = new string[2, columns];
		}

		#endregion

		#region Properties

		public string Title { get; }

		public int ColumnCount { get; }

		public int DataRowCount { get; }

		public string Footnote { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// The first heading line of the next column.
		/// </summary>
		public void SetHeading(string heading)
		{
			mHeadings[0, mHeadingCount] = heading;
			mHeadings[1, mHeadingCount] = "";
			++mHeadingCount;
		}

		/// <summary>
		/// The second heading line of the column that the last SetHeading opened.
		/// </summary>
		public void SetSubHeading(string subHeading)
		{
			mHeadings[1, mHeadingCount - 1] = subHeading;
		}

		/// <summary>
		/// The next cell, row by row.
		/// </summary>
		public void SetData(string data)
		{
			mData.Add(data);
		}

		/// <summary>
		/// The two heading lines ([0, column] and [1, column]) of every column.
		/// </summary>
		public string[,] GetHeadingObjects() => mHeadings;

		/// <summary>
		/// The cells of one row; those not filled are empty.
		/// </summary>
		public string[] GetDataRow(int row)
		{
			var cells = new string[ColumnCount];
			for (int column = 0; column < ColumnCount; column++)
			{
				int index = row * ColumnCount + column;
				cells[column] = index < mData.Count ? mData[index] : "";
			}
			return cells;
		}

		#endregion
	}
}
