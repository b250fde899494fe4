using System.Collections.Generic;

namespace PlatformCommon
{
	//Zero basead index for rows and sections.
	public class IndexPath
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlatformCommon.IndexPath"/> class.
		/// </summary>
		/// <param name="pSection">P section.</param>
		/// <param name="pRow">P row.</param>
		public IndexPath (int pSection, int pRow)
		{
			this.Section = pSection;
			this.Rows = new List<int> ();
			this.Rows.Add (pRow);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlatformCommon.IndexPath"/> class.
		/// </summary>
		/// <param name="pSection">P section.</param>
		/// <param name="pRows">P rows.</param>
		public IndexPath (int pSection, List<int> pRows)
		{
			this.Section = pSection;
			// The caller's list is stored as is, so later changes to it show up in this path.
			this.Rows = pRows;
		}

		/// <summary>
		/// Gets or sets the index of the section.
		/// </summary>
		/// <value>The index of the section.</value>
		public int Section { get; set; }

		/// <summary>
		/// Gets the first row index.
		/// </summary>
		/// <value>The index of the row.</value>
		public int Row {
			get {
				// Throws when Rows is empty, which the list constructor allows.
				return this.Rows [0];
			}
		}

		/// <summary>
		/// Gets the row indexes.
		/// </summary>
		/// <value>The rows.</value>
		public List<int> Rows { get; private set;}

		/// <summary>
		/// Gets the index of the parent.
		/// </summary>
		/// <returns>The parent index.</returns>
		public IndexPath GetParentPath(){
			var lParentRows = new List<int>();
			// Copies every row but the last, the deepest level.
			for (int i = 0; i < this.Rows.Count - 1; i++) {
				lParentRows.Add (this.Rows [i]);
			}

			// A path of one row is its own root level, so the parent keeps that row instead of
			// becoming empty; [2] gives [2], while [2, 5, 1] gives [2, 5].
			if (lParentRows.Count == 0) { //is root.
				lParentRows.Add(this.Rows[0]);
			}

			return new IndexPath (this.Section, lParentRows);
		}
	}
}
