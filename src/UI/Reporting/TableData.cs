namespace IXRARIX.UI.Reporting
{
	/// <summary>
	/// The cells of a report table: a title, two heading lines per column and the data rows,
	/// filled in order (headings left to right, then the data row by row).
	/// </summary>
	public class TableData
	{
		readonly string[,] mHeadings;
		readonly string[][] mRows;
		int mHeadingCount;
		int mSubHeadingCount;
		int mDataCount;

		public TableData(string title, int columnCount, int rowCount, string footnote = null)
		{
			Title = title;
			Footnote = footnote;
			mHeadings = new string[2, columnCount];
			mRows = new string[rowCount][];
			for (int i = 0; i < rowCount; i++)
				mRows[i] = new string[columnCount];
		}

		public string Title { get; }

		/// <summary>
		/// The note shown under the table.
		/// </summary>
		public string Footnote { get; set; }

		public int ColumnCount => mHeadings.GetLength(1);

		public int DataRowCount => mRows.Length;

		/// <summary>
		/// The first heading line of the next column.
		/// </summary>
		public void SetHeading(string heading) => mHeadings[0, mHeadingCount++] = heading;

		/// <summary>
		/// The second heading line (the unit) of the next column.
		/// </summary>
		public void SetSubHeading(string heading) => mHeadings[1, mSubHeadingCount++] = heading;

		/// <summary>
		/// The next cell, row by row.
		/// </summary>
		public void SetData(string value)
		{
			mRows[mDataCount / ColumnCount][mDataCount % ColumnCount] = value;
			mDataCount++;
		}

		/// <summary>
		/// The headings: row 0 the titles, row 1 the units.
		/// </summary>
		public string[,] GetHeadingObjects() => mHeadings;

		public string[] GetDataRow(int row) => mRows[row];
	}
}
