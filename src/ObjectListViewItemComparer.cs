/*
 * Orders ListView rows by the text in one column, compared either as 64-bit integers or as
 * strings, and flips the sign for descending order.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Velnofen.DeleakerVSPackage
{
	class ObjectListViewItemComparer : IComparer
	{
		private int Column;
		private bool IntegerSort;
		private SortOrder SortOrder;

		public ObjectListViewItemComparer(int Column, bool IntegerSort, SortOrder SortOrder)
		{
			this.Column = Column;
			this.IntegerSort = IntegerSort;
			this.SortOrder = SortOrder;
		}
		public int Compare(object x, object y)
		{
			int Result = -1;
			if(true == IntegerSort)
			{
				// long.Parse throws on text such as 0x00001a2b or <Unknown>, so integer sorting
				// fits only columns of plain decimal text, such as counts.
				long IntX = long.Parse(((ListViewItem)x).SubItems[Column].Text);
				long IntY = long.Parse(((ListViewItem)y).SubItems[Column].Text);
				Result = IntX.CompareTo(IntY);
			} else
			{
				Result = String.Compare(((ListViewItem)x).SubItems[Column].Text, ((ListViewItem)y).SubItems[Column].Text);
			}
			if(SortOrder.Descending == SortOrder)
			{
				Result *= -1;
			}
			return Result;
		}
	}
}
