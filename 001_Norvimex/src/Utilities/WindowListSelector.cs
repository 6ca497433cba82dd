/*
 * Handles a pick-list pair of list boxes. Selected labels are copied from the input box into the
 * editable box without duplicates, removed from it, or moved up or down one place as a block.
 * Items are handled as strings, so every item in the editable box must be a string for GetAllItems
 * to cast it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
    class WindowListSelector
    {
        private ListBox editableListBox;
        private ListBox inputListBox;

        internal WindowListSelector(ListBox    anInputWindowsListBox,
                                    ListBox    aWindowsEditableListBox)
        {
            editableListBox = aWindowsEditableListBox;
            inputListBox = anInputWindowsListBox;
            // Starts with nothing selected in the editable box, so the first move or remove acts
            // only on what the user picks.
            editableListBox.ClearSelected();
        }

        internal void AddSelectedInputItems()
        {
            List<string> asItemsToMove = GetSelectedItems(inputListBox);
            foreach (string sEditedWindowLabel in asItemsToMove)
            {
                // Contains compares item objects, so a label already present is not added again.
                if (!editableListBox.Items.Contains(sEditedWindowLabel))
                {
                    editableListBox.Items.Add(sEditedWindowLabel);
                }
            }
        }


        internal void RemoveSelectedItems()
        {
            List<string> asItemsToMove = GetSelectedItems(editableListBox);
            foreach (string sEditedWindowLabel in asItemsToMove)
            {
                if (editableListBox.Items.Contains(sEditedWindowLabel))
                {
                    editableListBox.Items.Remove(sEditedWindowLabel);
                }
            }
        }

        internal void MoveSelectedUp()
        {
            string[] asSelectedItems    = GetSelectedItems(editableListBox).ToArray();
            string[] asAllItems         = GetAllItems(editableListBox).ToArray();
            // Nothing moves when the top item is selected, which keeps a selected block from
            // breaking apart.
            if (asAllItems.Length == 0 || asSelectedItems.Contains(asAllItems[0])) 
            {
                return;
            }
            List<int>  aiNewSelectedIndices = new List<int>();
            for (int i = 1; i < asAllItems.Length; i++)
            {
                string sAnItem = asAllItems[i];
                // Selection is matched by text, so duplicate labels all count as selected. For
                // [A,B,C,D] with B and C selected: i=1 gives [B,A,C,D], then i=2 gives [B,C,A,D],
                // with new selection 0 and 1.
                if (asSelectedItems.Contains(sAnItem))
                {
                    // We have an element in the middle to move up one position...
                    // Swap items...
                    string sToSwap      = asAllItems[i - 1];
                    asAllItems[i - 1]   = asAllItems[i];
                    asAllItems[i]       = sToSwap;
                    aiNewSelectedIndices.Add(i - 1);
                }
            }
            // Rebuilding the items clears the selection, which is why the new indices are applied
            // afterwards.
            editableListBox.Items.Clear();
            foreach (string sAnItem in asAllItems)
            {
                editableListBox.Items.Add(sAnItem);
            }

            foreach (int iNewIx in aiNewSelectedIndices)
            {
                editableListBox.SetSelected(iNewIx, true);
            }
        }

        internal void MoveSelectedDown()
        {
            string[] asSelectedItems    = GetSelectedItems(editableListBox).ToArray();
            string[] asAllItems         = GetAllItems(editableListBox).ToArray();
            if (asAllItems.Length == 0 || asSelectedItems.Contains(asAllItems[asAllItems.Length - 1])) 
            {
                return;
            }
            List<int>  aiNewSelectedIndices = new List<int>();
            // Mirrors MoveSelectedUp from the bottom. For [A,B,C,D] with B and C selected: i=2
            // gives [A,B,D,C], then i=1 gives [A,D,B,C], with new selection 3 and 2.
            for (int i = asAllItems.Length - 2; i >= 0; i--)
            {
                string sAnItem = asAllItems[i];
                if (asSelectedItems.Contains(sAnItem))
                {
                    // We have an element in the middle to move down one position...
                    // Swap items...
                    string sToSwap      = asAllItems[i + 1];
                    asAllItems[i + 1]   = asAllItems[i];
                    asAllItems[i]       = sToSwap;
                    aiNewSelectedIndices.Add(i + 1);
                }
            }
            editableListBox.Items.Clear();
            foreach (string sAnItem in asAllItems)
            {
                editableListBox.Items.Add(sAnItem);
            }

            foreach (int iNewIx in aiNewSelectedIndices)
            {
                editableListBox.SetSelected(iNewIx, true);
            }
        }

        // Selected items.
        internal List<string> GetSelectedItems(ListBox listBox)
        {   
            List<string> asSelectedItems = new List<string>();

            foreach (int iIx in listBox.SelectedIndices)
            {
                asSelectedItems.Add(listBox.GetItemText((listBox.Items[iIx]).ToString()));
            }
            
            return asSelectedItems;
        }

        // All items.
        internal List<string> GetAllItems(ListBox listBox)
        {   
            List<string> asSelectedItems = new List<string>();

            // The string loop variable casts each item and throws InvalidCastException for any
            // item that is not a string.
            foreach (string sItem in listBox.Items)
            {
                asSelectedItems.Add(sItem);
            }
            
            return asSelectedItems;
        }
    }
}
