using System;
using System.Collections.Generic;

namespace ValviDor.Model.Core
{
	/// <summary>
	/// Groups the marked cells of a grid into islands: two marked cells belong to one island when
	/// they lie at most the proximity (in cells) apart in both directions, directly or through
	/// other marked cells.
	/// </summary>
	public class IslandChecker
	{
		/// <summary>
		/// The islands, each as the bounds of its cells (column, row, columns, rows).
		/// </summary>
		public List<CellBounds> FindIslands(bool[,] pMarked, int pProximity)
		{
			int columns = pMarked.GetLength(0);
			int rows = pMarked.GetLength(1);
			int reach = Math.Max(1, pProximity);
			var visited = new bool[columns, rows];
			var islands = new List<CellBounds>();
			var pending = new Stack<(int, int)>();

			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < rows; row++)
				{
					if (!pMarked[column, row] || visited[column, row])
					{
						continue;
					}
					var bounds = new CellBounds(column, row);
					visited[column, row] = true;
					pending.Push((column, row));
					while (pending.Count > 0)
					{
						var (c, r) = pending.Pop();
						bounds.Include(c, r);
						for (int nc = Math.Max(0, c - reach); nc <= Math.Min(columns - 1, c + reach); nc++)
						{
							for (int nr = Math.Max(0, r - reach); nr <= Math.Min(rows - 1, r + reach); nr++)
							{
								if (pMarked[nc, nr] && !visited[nc, nr])
								{
									visited[nc, nr] = true;
									pending.Push((nc, nr));
								}
							}
						}
					}
					islands.Add(bounds);
				}
			}
			return islands;
		}
	}

	/// <summary>
	/// The cells an island covers, from its first to its last column and row.
	/// </summary>
	public class CellBounds
	{
		public CellBounds(int pColumn, int pRow)
		{
			FirstColumn = LastColumn = pColumn;
			FirstRow = LastRow = pRow;
		}

		public int FirstColumn { get; private set; }

		public int LastColumn { get; private set; }

		public int FirstRow { get; private set; }

		public int LastRow { get; private set; }

		public void Include(int pColumn, int pRow)
		{
			FirstColumn = Math.Min(FirstColumn, pColumn);
			LastColumn = Math.Max(LastColumn, pColumn);
			FirstRow = Math.Min(FirstRow, pRow);
			LastRow = Math.Max(LastRow, pRow);
		}
	}
}
