/*
 * Caches the top-level elements of the repository's property-sources package, keyed by their
 * combined type and stereotype. The notes of these elements are used to look up which sources an
 * author may use and to rename a property across all of them. EnsureLoaded gets the package
 * through the language configuration and fills the dictionary and the ordered entries list
 * together. Both static operations call Reset first, so each call works on freshly read elements.
 */
using System;
using System.Collections.Generic;

using EA;

using Norvimex.Environment;

namespace PropertyRenamer
{
  /// <summary>
  /// Wraps one element of the property-sources package. Its Notes are what GetSourcesForAuthor
  /// parses and RenameProperty rewrites.
  /// </summary>
  class SourceElementEntry
  {
    internal EA.Element Element;
    internal SourceElementEntry(Element anElement)
    {
      this.Element = anElement;
    }

    internal bool Validate()
    {
      return true;
    }
  }

  class PropertySourceCache : Dictionary<string, SourceElementEntry>, ISingletonCleanup
  {
    internal bool isLoaded;
    internal static PropertySourceCache instance;
    internal EA.Package sourcePackage;
    /// <summary>
    /// Holds the same entries as the dictionary values, in load order, and RenameProperty walks
    /// this list.
    /// </summary>
    internal List<SourceElementEntry> entries = new List<SourceElementEntry>();
    internal PropertySourceCache()
    {
      // Registering lets the registry call Cleanup, which drops the static instance so that the
      // next Instance access builds a new, empty cache.
      Norvimex.Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
    }

    public void Cleanup()
    {
      PropertySourceCache.instance = null;
    }

    internal static PropertySourceCache Instance
    {
      get
      {
        if (PropertySourceCache.instance != null)
          return PropertySourceCache.instance;
        return PropertySourceCache.instance = new PropertySourceCache();
      }
    }

    internal void Reset()
    {
      this.isLoaded = false;
      this.Clear();
      this.entries.Clear();
    }

    internal bool EnsureLoaded(bool bPackageMustExists = true)
    {
      if (this.isLoaded)
        return true;
      ConnectorCatalog.LanguageConfiguration configuration = ConnectorCatalog.LanguageConfiguration.Instance;
      // If the configuration itself cannot be loaded, this returns false without logging, even
      // when bPackageMustExists is set.
      if (configuration.LoadConfiguration(false, false))
        this.sourcePackage = configuration.GetPropertySourcesPackage(false);
      else
        return false;
      bool flag = false;
      try
      {
        // Exceptions from loading are swallowed and reported as false. isLoaded stays false, but
        // entries added before the failure remain until Reset.
        if (this.sourcePackage != null)
          flag = this.LoadFromPackage(this.sourcePackage);
      }
      catch (Exception)
      {
      }
      if (!flag & bPackageMustExists)
        Norvimex.Logging.Logger.LogError("Could not load source of property values configuration from repository.\r\n", false);
      return flag;
    }

    internal bool LoadFromPackage(EA.Package package)
    {
        if (isLoaded) 
            return true;
        this.sourcePackage = package;
        foreach (EA.Element anElement in DiagramConversion.PackageHelper.GetTopLevelElements(package))
        {
            SourceElementEntry entry = new SourceElementEntry(anElement);
            entry.Validate();
            // Keys come from CombinedTypeOf, so the package may hold only one element per combined
            // type and stereotype. A second one makes Add throw part-way through the loop.
            this.Add(ConnectorCatalog.ElementItemType.CombinedTypeOf(anElement), entry);
            this.entries.Add(entry);
        }
        this.isLoaded = true;
        return true;
    }

    internal bool ContainsElement(EA.Element element)
    {
      if (this.EnsureLoaded(true))
      {
        foreach (KeyValuePair<string, SourceElementEntry> keyValuePair in this)
        {
          // Matching is by ElementID, not by key, so this still finds the element if its type or
          // stereotype changed after loading.
          if (keyValuePair.Value.Element.ElementID == element.ElementID)
            return true;
        }
      }
      return false;
    }

    internal bool HasTypeStereotype(string sCombinedTypeAndStereotype)
    {
      if (this.EnsureLoaded(true) && this.ContainsKey(sCombinedTypeAndStereotype))
        return true;
      return false;
    }

    internal SourceElementEntry FindEntry(EA.Element element)
    {
      // Unlike ContainsElement, this does not call EnsureLoaded. The cache must already be loaded,
      // or the lookup simply misses.
      if (DiagramConversion.RepositoryManager.Instance == null || element == null)
        return null;
      return this.FindEntryByKey(ConnectorCatalog.ElementItemType.CombinedTypeOf(element));
    }

    internal SourceElementEntry FindEntryByKey(string sCombinedTypeAndStereotype)
    {
      DiagramConversion.RepositoryManager repository = DiagramConversion.RepositoryManager.Instance;
      if (sCombinedTypeAndStereotype == null || repository == null)
        return null;
      SourceElementEntry entry = null;
      if (!this.TryGetValue(sCombinedTypeAndStereotype, out entry))
        return null;
      return entry;
    }

    internal static List<string> GetSourcesForAuthor(EA.Element element)
    {
      List<string> stringList = new List<string>();
      if (element != null)
      {
        string author = element.Author;
        try
        {
          PropertySourceCache cache = PropertySourceCache.Instance;
          cache.Reset();
          if (!cache.EnsureLoaded(false))
            return stringList;
          SourceElementEntry entry = cache.FindEntry(element);
          if (entry != null)
          {
            string input = entry.Element.Notes;
            input = Norvimex.Reporting.TextHelper.HtmlToText(input);
            if (!string.IsNullOrWhiteSpace(input))
            {
              foreach (string str in Norvimex.Reporting.TextHelper.SplitLines(input))
              {
                // Each notes line reads author:source, source. The part before the first colon
                // must equal Author exactly, and any text after a second colon is dropped. For
                // example, with Author "Writer1", the line "Writer1:Src A, Src B" yields ["Src A",
                // "Src B"], and only the first matching line counts.
                string[] strArray = str.Split(':');
                if (strArray.Length >= 2 && strArray[0] == author)
                {
                  foreach (string source in strArray[1].Split(','))
                    stringList.Add(source.Trim());
                  return stringList;
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Errors are logged, and the method returns the list gathered so far, which is normally
          // empty.
          Norvimex.Logging.Logger.LogError(ex.Message, false);
        }
      }
      return stringList;
    }

    internal static bool RenameProperty(string sExistingPropertyName, string sNewPropertyName)
    {
      PropertySourceCache cache = PropertySourceCache.Instance;
      cache.Reset();
      // A missing package is logged here, and that is the only case that returns false. Locked or
      // failing elements are logged, but the method still ends with true.
      if (!cache.EnsureLoaded(true))
        return false;
      foreach (SourceElementEntry entry in cache.entries)
      {
        string notes = entry.Element.Notes;
        if (!string.IsNullOrWhiteSpace(notes))
        {
          string str = Norvimex.Reporting.TextHelper.ReplaceWord(notes, sExistingPropertyName, sNewPropertyName);
          try
          {
            // Locked elements are left unchanged. Every other entry with notes gets the replaced
            // text written back and saved with Update.
            if (entry.Element.Locked)
            {
              Norvimex.Logging.Logger.LogError("Could not replace property name in Sources Of Property Values definition '" + entry.Element.Name + "'", false);
            }
            else
            {
              entry.Element.Notes = str;
              entry.Element.Update();
            }
          }
          catch (Exception ex)
          {
            Norvimex.Logging.Logger.LogError(ex.Message, false);
          }
        }
      }
      return true;
    }
  }
}
