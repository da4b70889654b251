/*
 * Extension methods that select an item in a UIComboBox by a predicate, either among the items
 * already present or while refilling the list from a collection. Both return the resulting
 * selected index, or -1 when nothing ends up selected or a required argument is null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace System.Windows.Forms
{
	public static class ComboboxExt
	{
		public static int SelectWhere<T>(
		this UIComboBox cbx,
		Func<T, bool> whereFunc,
		bool defaultSelectFirst = true)
		{
			if (cbx == null || whereFunc == null)
			{
				return -1;
			}

			foreach (var item in cbx.Items)
			{
				// Items not of type T are skipped, so the predicate never sees them, and the first
				// match wins.
				if (item is T)
				{
					T tvalue = (T)(item);
					if (whereFunc(tvalue) == true)
					{
						cbx.SelectedItem = item;
						// SelectedIndex is read back rather than counted, so the index comes from
						// the combo box itself.
						return cbx.SelectedIndex;
					}
				}

			}


			if (defaultSelectFirst == false)
			{
				cbx.SelectedIndex = -1;
				return -1;
			}
			else
			{
				if (cbx.Items.Count > 0)
				{
					cbx.SelectedIndex = 0;
					return 0;
				}

			}
			return -1;
		}

		public static int SetItemsAndSelectWhere<T>(
		   this UIComboBox cbx,
		   ICollection<T> dataList,
		   Func<T, bool> whereFunc,
		   bool defaultSelectFirst = true)
		{
			if (cbx == null || dataList == null)
			{
				return -1;
			}

			int index = 0;
			int findindex = -1;
			cbx.Items.Clear();
			// Every entry is added, nulls included, but only non-null entries are tested, and a
			// later match overwrites an earlier one, so the last match wins.
			foreach (var data in dataList)
			{
				cbx.Items.Add(data);
				if (data != null)
				{
					if (whereFunc != null)
					{
						if (whereFunc(data) == true)
						{
							findindex = index;
						}
					}
				}
				index++;
			}


			if (whereFunc != null && findindex > -1 && cbx.Items.Count > findindex)
			{
				cbx.SelectedIndex = findindex;
			}
			else if (cbx.Items.Count > 0 && defaultSelectFirst == true)
			{
				cbx.SelectedIndex = 0;
			}
			else
			{
				cbx.SelectedIndex = -1;
			}


			return cbx.SelectedIndex;
		}

	}
}
