using System;
using System.Collections;
using System.Windows.Forms;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// How the sorted column's text is compared.
	/// </summary>
	public enum SortType
	{
		Numeric,
		Textual
	}

	/// <summary>
	/// Sorts the slide list by the text of one column, as numbers or as text, ascending or descending.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private int _sortColumn = 0;
		private SortOrder _order = SortOrder.None;
		private SortType _typeOfSort = SortType.Textual;

		public int SortColumn
		{
			get { return _sortColumn; }
			set { _sortColumn = value; }
		}

		public SortOrder Order
		{
			get { return _order; }
			set { _order = value; }
		}

		public SortType TypeOfSort
		{
			get { return _typeOfSort; }
			set { _typeOfSort = value; }
		}

		public int Compare(object x, object y)
		{
			if (_order == SortOrder.None)
				return 0;

			string textX = GetText(x as ListViewItem);
			string textY = GetText(y as ListViewItem);
			int result;

			if (_typeOfSort == SortType.Numeric)
			{
				double numberX, numberY;
				bool isNumberX = double.TryParse(textX, out numberX);
				bool isNumberY = double.TryParse(textY, out numberY);
				// Numbers come before text; two texts are compared as text.
				if (isNumberX && isNumberY)
					result = numberX.CompareTo(numberY);
				else if (isNumberX != isNumberY)
					result = isNumberX ? -1 : 1;
				else
					result = string.Compare(textX, textY, StringComparison.CurrentCultureIgnoreCase);
			}
			else
				result = string.Compare(textX, textY, StringComparison.CurrentCultureIgnoreCase);

			return _order == SortOrder.Descending ? -result : result;
		}

		private string GetText(ListViewItem item)
		{
			if (item == null || _sortColumn < 0 || _sortColumn >= item.SubItems.Count)
				return string.Empty;
			return item.SubItems[_sortColumn].Text;
		}
	}
}
