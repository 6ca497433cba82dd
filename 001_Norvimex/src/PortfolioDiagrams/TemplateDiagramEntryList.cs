using System;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioDiagrams
{
    /// <summary>
    /// The objects of a portfolio template diagram, sorted by nesting level.
    /// </summary>
    internal class TemplateDiagramEntryList : List<TemplateDiagramEntry>
    {
        /// <summary>
        /// Deepest nesting level below the root.
        /// </summary>
        internal int LevelCount;

        /// <summary>
        /// Order matters: levels must be known before sorting, and positions before top offsets,
        /// which look up position 0 of the parent level.
        /// </summary>
        internal void SortAndAssignLevels()
        {
            AssignLevels(null);
            Sort(delegate (TemplateDiagramEntry x, TemplateDiagramEntry y)
            {
                return x.Level.CompareTo(y.Level);
            });
            AssignLevelPositions();
            ComputeTopOffsets();
        }

        /// <summary>
        /// Stereotypes of the topmost object of each level, from the root down.
        /// </summary>
        internal List<string> GetStereotypes()
        {
            List<string> stereotypes = new List<string>();
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.LevelPosition == 0)
                {
                    stereotypes.Add(entry.Element.Stereotype);
                }
            }
            return stereotypes;
        }

        /// <summary>
        /// Depth-first walk from the level-0 root; children are found by ParentID. Decorations
        /// (Int16.MaxValue) are ignored. With several level-0 objects, the last one is the root.
        /// </summary>
        private void AssignLevels(TemplateDiagramEntry parent)
        {
            if (parent == null)
            {
                foreach (TemplateDiagramEntry entry in this)
                {
                    if (entry.Level == 0)
                    {
                        parent = entry;
                    }
                }
            }
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.Level < Int16.MaxValue && entry.Element.ParentID == parent.Element.ElementID)
                {
                    entry.Level = (short)(parent.Level + 1);
                    if (LevelCount < entry.Level)
                    {
                        LevelCount = entry.Level;
                    }
                    AssignLevels(entry);
                }
            }
        }

        private void AssignLevelPositions()
        {
            List<ISet<TemplateDiagramEntry>> levels = new List<ISet<TemplateDiagramEntry>>();
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.Level < Int16.MaxValue)
                {
                    ISet<TemplateDiagramEntry> levelSet = null;
                    // Works because the list is sorted by level, so each new level appears exactly
                    // at index levels.Count; unplaced entries (-1) come first and are skipped.
                    if (entry.Level >= levels.Count)
                    {
                        // Within a level, objects are ordered by descending top, so position 0 is
                        // the topmost. Objects with equal tops are ordered from left to right.
                        levelSet = new SortedSet<TemplateDiagramEntry>(Comparer<TemplateDiagramEntry>.Create(delegate (TemplateDiagramEntry x, TemplateDiagramEntry y)
                        {
                            int c = y.TemplateObject.top.CompareTo(x.TemplateObject.top);
                            if (c == 0)
                            {
                                c = x.TemplateObject.left.CompareTo(y.TemplateObject.left);
                            }
                            if (c == 0)
                            {
                                c = x.Element.ElementID.CompareTo(y.Element.ElementID);
                            }
                            return c;
                        }));
                        levels.Add(levelSet);
                    }
                    else if (levels.Count > 0)
                    {
                        levelSet = levels.ElementAt(entry.Level);
                    }
                    if (levelSet != null)
                    {
                        levelSet.Add(entry);
                    }
                }
            }
            foreach (ISet<TemplateDiagramEntry> levelSet in levels)
            {
                for (int k = 0; k < levelSet.Count; k++)
                {
                    levelSet.ElementAt(k).LevelPosition = (short)k;
                }
            }
        }

        internal TemplateDiagramEntry GetEntry(int level, int levelPosition)
        {
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.Level == level && entry.LevelPosition == levelPosition)
                {
                    return entry;
                }
            }
            return null;
        }

        internal TemplateDiagramEntry GetTemplateObject(int level, int levelPosition) => GetEntry(level, levelPosition);

        /// <summary>
        /// The template object that stands for the links to the element's own diagrams.
        /// </summary>
        internal TemplateDiagramEntry GetHyperlinkEntry()
        {
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.Element.Name.StartsWith("$diagram:"))
                {
                    return entry;
                }
            }
            return null;
        }

        private void ComputeTopOffsets()
        {
            foreach (TemplateDiagramEntry entry in this)
            {
                if (entry.Level > 0 && entry.Level < Int16.MaxValue)
                {
                    // Distance from the topmost object of the parent level down to this object's
                    // top, e.g. a parent top of 500 and a child top of 470 give 30.
                    entry.TopOffset = GetEntry(entry.Level - 1, 0).TemplateObject.top - entry.TemplateObject.top;
                }
                else
                {
                    entry.TopOffset = 0;
                }
            }
        }
    }
}
