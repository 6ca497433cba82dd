/*
 * Fills two list boxes from a two-level tree of Hierarchy.ElementRepository nodes. Level 1 lists
 * the root's children; level 2 lists the children of the level-1 node whose Value equals the
 * chosen string. Selections are matched by value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EA;

namespace Utilities
{
	class TwoLevelListBinder
	{
		private Hierarchy.ElementRepository rootNode;
		private ListBox listBoxLevel1;
		private ListBox listBoxLevel2;

		internal TwoLevelListBinder(Hierarchy.ElementRepository aRootOfStringHierarchy,
							  ListBox    aListBoxL1,
							  ListBox    aListBoxL2)
		{
			rootNode = aRootOfStringHierarchy;
			listBoxLevel1 = aListBoxL1;
			listBoxLevel2 = aListBoxL2;
		}

		internal void OnLevel1Selected(string sSelectedLevel1Value)
		{
			// Refills level 1 from the root's children and reselects the given value when it is
			// present.
			PopulateListBox(listBoxLevel1, rootNode, sSelectedLevel1Value);
		}

		internal void RefreshLevel2(string sSelectedLevel1Value, string sSelectedLevel2Value)
		{
			// If several children share the value, each one refills the list in turn, so the last
			// match wins.
			foreach (Hierarchy.ElementRepository child in rootNode.Children)
			{
				if (child.Value == sSelectedLevel1Value)
				{
					PopulateListBox(listBoxLevel2, child, sSelectedLevel2Value);
				}
			}
			if (sSelectedLevel2Value == null)
			{
				// With no level-2 value given, every level-2 item is selected.
				for (int i = 0; i < listBoxLevel2.Items.Count; i++)
				{
					listBoxLevel2.SetSelected(i, true);
				}
			}
		}

		internal void PopulateListBox(ListBox listBox, Hierarchy.ElementRepository shParent, string sSelectedValue)
		{
			// The list is cleared before the null check, so a null parent leaves it empty.
			listBox.Items.Clear();
			int iMatchingEl = -1;
			int iIx = 0;
			if (shParent == null || shParent.Children == null)
			{
				return;
			}
			foreach (Hierarchy.ElementRepository child in shParent.Children)
			{
				if (sSelectedValue != null)
				{
					if (child.Value == sSelectedValue)
					{
						iMatchingEl = iIx;
					}
				}
				listBox.Items.Add(child.Value);
				iIx++;
			}
			if (iMatchingEl != -1)
			{
				// When several children match, the last matching index is the one selected.
				listBox.SelectedIndex = iMatchingEl;
			}
		}


		internal List<string> GetSelectedValues(ListBox listBox)
		{
			List<string> asSelectedItems = new List<string>();

			foreach (int iIx in listBox.SelectedIndices)
			{
				asSelectedItems.Add(listBox.GetItemText((listBox.Items[iIx]).ToString()));
			}
			
			return asSelectedItems;
		}
	}     
}
