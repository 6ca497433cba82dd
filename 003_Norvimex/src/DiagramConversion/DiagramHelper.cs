using System.Drawing; // for the class System.Drawing.Color
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Norvimex.ModelingLanguage;

namespace DiagramConversion
{
  /// <summary>
  /// Helpers for Enterprise Architect diagrams and their diagram objects.
  /// </summary>
  internal class DiagramHelper
  {
    /// <summary>
    /// Whether Enterprise Architect alters a background color written to a diagram object.
    /// null while unknown.
    /// </summary>
    internal static bool? backgroundColorAltered;

    /// <summary>
    /// Sets the background color of a diagram object.
    /// Colors with the same red and blue channels are written as they are, unless Enterprise Architect is known to keep written values.
    /// Otherwise the first call finds out whether Enterprise Architect keeps the value as written; if it does not,
    /// the red and blue channels are swapped before writing.
    /// </summary>
    /// <param name="DO">Diagram object to color.</param>
    /// <param name="iColor">OLE color value.</param>
    /// <returns>EA.DiagramObject</returns>
    internal static EA.DiagramObject ApplyBackgroundColor(EA.DiagramObject DO, int iColor)
    {
      System.Drawing.Color bc = Norvimex.Reporting.OleColorConverter.FromSingleOleInt_ToSystemDrawing(iColor);

      int riColorWithRgbUnification;

      // The early exit applies when the behaviour is unknown (null) or known to alter values
      // (true), and red equals blue. A swap would change nothing then, so the value is written as
      // given and the probe below is skipped.
      if (backgroundColorAltered != false && bc.B == bc.R)
      {
        DO.BackgroundColor = iColor;
        return DO;
      }

      // Behaviour still unknown (null) or known to keep the written value (false)
      if (!backgroundColorAltered.GetValueOrDefault())
      {
        DO.BackgroundColor = iColor;

        if (backgroundColorAltered == false)
        {
          return DO;
        }

        // Determine whether EA does modify the value or not
        backgroundColorAltered = DO.BackgroundColor != iColor;

        if (backgroundColorAltered == false)
        {
          return DO;
        }
      }

      // Swap the red and blue channels
      riColorWithRgbUnification = Norvimex.Reporting.OleColorConverter.FromSystemDrawing_ToSingleOleInt(System.Drawing.Color.FromArgb(bc.B, bc.G, bc.R));

      DO.BackgroundColor = riColorWithRgbUnification;

      return DO;
    }



    /// <summary>
    /// Return the part before the first "::" of the fully qualified diagram name stored in the diagram's StyleEx.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static string GetDiagramParentQualifier(EA.Diagram diagram)
    {
      if (diagram == null)
      {
        return null;
      }

      return /* fqdn */ ExtractParentQualifier(GetDiagramQualifiedName(diagram));
    }



    /// <summary>
    /// Return the part before the first "::" of a fully qualified diagram name.
    /// </summary>
    /// <param name="sFullyQualifiedName"></param>
    /// <returns></returns>
    internal static string ExtractParentQualifier(string sFullyQualifiedName)
    {
      if (string.IsNullOrEmpty(sFullyQualifiedName))
      {
        return null;
      }

      // For "Norvimex::Process Map", iIndex is 6, iBeginIndex is 8, and the result is "Norvimex". A
      // name ending in "::" with nothing after it yields null rather than the qualifier.
      int iIndex = sFullyQualifiedName.IndexOf("::");
      if (iIndex == -1)
      {
        return null; // Do NOT return whole thing
      }

      int iBeginIndex = iIndex + 2;
      int iLength = sFullyQualifiedName.Length;
      if (iBeginIndex >= iLength)
      {
        return null;
      }

      // iBeginIndex - 2 equals iIndex, so the substring runs from the start up to just before the
      // first "::".
      return sFullyQualifiedName.Substring(0, iBeginIndex - /* ::*/ 2);
    }



    /// <summary>
    /// Retrieves the fully qualified diagram name stored under MDGDgm in the diagram's StyleEx.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static string GetDiagramQualifiedName(EA.Diagram diagram)
    {
      if (diagram == null)
      {
        return null;
      }

      PropertyValueList styleValues = new PropertyValueList(diagram.StyleEx);

      return styleValues.GetValue("MDGDgm");
    }




    /// <summary>
    /// Whether the fully qualified diagram name of the diagram starts with "Norvimex".
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static bool IsNorvimexDiagram(EA.Diagram diagram)
    {
      if (diagram == null)
      {
        return false;
      }

      string sFullyQualifiedName = GetDiagramQualifiedName(diagram);
      if (string.IsNullOrEmpty(sFullyQualifiedName))
      {
        return false;
      }

      if (!sFullyQualifiedName.StartsWith("Norvimex"))
      {
        return false;
      }

      return true;
    }



    /// <summary>
    /// Return the part after the first "::" of a Norvimex fully qualified diagram name.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static string GetDiagramLocalName(EA.Diagram diagram)
    {
      if (diagram == null)
      {
        return null;
      }

      return ExtractLocalName(GetDiagramQualifiedName(diagram), "Norvimex");
    }



    /// <summary>
    /// Return the part after the first "::" of a fully qualified diagram name that starts with the mandatory qualifier.
    /// </summary>
    /// <param name="sFullyQualifiedName"></param>
    /// <param name="sMandatoryDiagramQualifier"></param>
    /// <returns></returns>
    internal static string ExtractLocalName(string sFullyQualifiedName, string sMandatoryDiagramQualifier = "Norvimex")
    {
      if (string.IsNullOrEmpty(sFullyQualifiedName))
      {
        return null;
      }

      // The prefix test is case-sensitive and ordinal only by culture default. "NorvimexX::A" also
      // passes, since only the start is compared.
      if (!sFullyQualifiedName.StartsWith(sMandatoryDiagramQualifier))
      {
        return null;
      }

      int iIndex = sFullyQualifiedName.IndexOf("::");
      if (iIndex == -1)
      {
        return null; // Do NOT return whole thing
      }

      int iBeginIndex = iIndex + 2;
      int iLength = sFullyQualifiedName.Length;
      if (iBeginIndex >= iLength)
      {
        return null;
      }

      // With "Norvimex::A::B", the result is "A::B", because only the first "::" splits the name.
      return sFullyQualifiedName.Substring(iBeginIndex, iLength - iBeginIndex);
    }



    /// <summary>
    /// Retrieves the first three letters of the diagram name as its type prefix.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static string GetDiagramTypePrefix(EA.Diagram diagram)
    {
      // A diagram with a null name, or a null diagram, throws here. Names shorter than three
      // characters give null.
      if (diagram.Name.Length < 3)
      {
        return null;
      }
      return diagram.Name.Substring(0, 3);
    }



    /// <summary>
    /// Determine whether the package of a diagram is a direct child of the package of template packages for prefilled diagram types.
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="packageOfTemplatePackagesForPrefilledDiagramTypes"></param>
    /// <returns></returns>
    internal static bool IsTemplateDiagram(EA.Diagram diagram, EA.Package packageOfTemplatePackagesForPrefilledDiagramTypes)
    {
      // PackageHelper is built before the null check on the container, so an invalid diagram fails
      // here even when the container is null.
      PackageHelper pkg = new PackageHelper(diagram.PackageID);
      if (packageOfTemplatePackagesForPrefilledDiagramTypes == null)
      {
        return false;
      }
      // Only a direct child counts. A diagram in a deeper descendant package of the template
      // container is not treated as a template.
      if (pkg.TargetPackage.ParentID == packageOfTemplatePackagesForPrefilledDiagramTypes.PackageID)
      {
        return true;
      }
      return false;
    }



    /// <summary>
    /// Finding the EA.DiagramObject of an element in a diagram owned by a given parent element
    /// </summary>
    /// <param name="element"></param>
    /// <param name="parentElementForDiagram"></param>
    /// <returns></returns>
    internal static EA.DiagramObject FindDiagramObjectInParentElement(EA.Element element, EA.Element parentElementForDiagram)
    {
      if (element == null)
      {
        return null;
      }

      if (parentElementForDiagram == null)
      {
        return null;
      }

      EA.Repository rOpen = RepositoryManager.Instance.Repository;

      EA.DiagramObject eaDiagramObject = null;

      string sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1 =
      "SELECT Diagram_ID AS RRRESULTTT FROM t_DiagramObjects WHERE t_DiagramObjects.Object_ID = "
      + element.ElementID.ToString();

      try
      {
        if (!string.IsNullOrEmpty(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1))
        {
          List<int> lstDiagramID2 = SqlHelper.SelectIntValues(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1);
          if (lstDiagramID2 != null)
          {
            // Every matching diagram is visited and the last one owned by the parent element wins.
            // Any exception, including from the query, makes the whole lookup return null.
            foreach (int eachDiagramID in lstDiagramID2)
            {
              if (eachDiagramID > 0)
              {
                EA.Diagram eaDiagram = rOpen.GetDiagramByID(eachDiagramID);
                if (eaDiagram != null)
                {
                  // ParentID is the owning element's ID, and 0 is used for diagrams owned directly
                  // by a package, so those never match here.
                  if (eaDiagram.ParentID == parentElementForDiagram.ElementID)
                  {
                    eaDiagramObject = FindDiagramObjectForElement(element, eaDiagram);
                  }
                }
              }
            }
          }
        }
      }
      catch
      {
        return null;
      }

      return eaDiagramObject;
    }



    /// <summary>
    /// Runs a query on t_diagramobjects for the rows of a diagram and returns the selected Diagram_ID values
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static System.Collections.Generic.List<int> GetDiagramObjectIds(EA.Diagram diagram)
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;

      System.Collections.Generic.List<int> lstDiagramID = null;

      // The column selected is Diagram_ID filtered on that same diagram, so the list holds the
      // diagram ID repeated once per diagram object, not the object IDs. On a query failure, null
      // is returned after logging.
      string sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1 =
      "SELECT Diagram_ID AS RRRESULTTT from t_diagramobjects where diagram_id = "
      + diagram.DiagramID.ToString();

      try
      {
        if (!string.IsNullOrEmpty(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1))
        {
          lstDiagramID = SqlHelper.SelectIntValues(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1);
        }
      }
      catch (System.Exception ex)
      {
        Norvimex.Logging.Logger.LogError(ex.Message, false);
      }

      return lstDiagramID;
    }



    /// <summary>
    /// Finding the EA.DiagramObject of an element in the first diagram returned for it
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal static EA.DiagramObject FindFirstDiagramObjectForElement(EA.Element element)
    {
      if (element == null)
      {
        return null;
      }

      EA.Repository rOpen = RepositoryManager.Instance.Repository;

      EA.DiagramObject eaDiagramObject = null;

      string sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1 =
      "SELECT Diagram_ID AS RRRESULTTT FROM t_DiagramObjects WHERE t_DiagramObjects.Object_ID = "
      + element.ElementID.ToString();

      try
      {
        if (!string.IsNullOrEmpty(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1))
        {
          // SelectRawResult is expected to give one value here. int.Parse throws on anything else,
          // and the catch then turns that into null.
          string strDiagramId2 = SqlHelper.SelectRawResult(sqlSelectDiagramIDsWhereElementIDIsRenderedStyle1);
          if (!string.IsNullOrEmpty(strDiagramId2))
          {
            int iDiagramId = int.Parse(strDiagramId2);
            if (iDiagramId > 0)
            {
              EA.Diagram eaDiagram = rOpen.GetDiagramByID(iDiagramId);
              if (eaDiagram != null)
              {
                eaDiagramObject = FindDiagramObjectForElement(element, eaDiagram);
              }
            }
          }
        }
      }
      catch
      {
        return null;
      }

      return eaDiagramObject;
    }



    /// <summary>
    /// Finding an EA.DiagramObject instance from a EA.Element.ElementID and a EA.Diagram.DiagramGUID
    /// </summary>
    /// <param name="element"></param>
    /// <param name="diagramGuid"></param>
    /// <returns></returns>
    internal static EA.DiagramObject FindDiagramObjectByGuid(EA.Element element, string diagramGuid)
    {
      EA.DiagramObject eaDiagramObject = null;
      EA.Diagram eaDiagram = RepositoryManager.Instance.Repository.GetDiagramByGuid(diagramGuid);
      if (eaDiagram != null)
      {
        eaDiagramObject = FindDiagramObjectForElement(element, eaDiagram);
      }
      return eaDiagramObject;
    }



    /// <summary>
    /// Finding an EA.DiagramObject instance from a EA.Diagram.DiagramID and an EA.Element.ElementID  
    /// </summary>
    /// <param name="element"></param>
    /// <param name="diagram"></param>
    /// <returns></returns>
    internal static EA.DiagramObject FindDiagramObjectForElement(EA.Element element, EA.Diagram diagram)
    {
      EA.DiagramObject eaDiagramObject = null;
      if (diagram != null)
      {
        foreach (EA.DiagramObject diagObj in diagram.DiagramObjects)
        {
          // Returns the first object for the element. A null element throws a
          // NullReferenceException once the diagram has objects.
          if (diagObj.ElementID == element.ElementID)
          {
            eaDiagramObject = diagObj;
            break;
          }
        }
      }
      return eaDiagramObject;
    }



    /// <summary>
    /// Find a DiagramObject instance in a Diagram instance having Element stereotype __elementStereotype__.
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="elementStereotype"></param>
    /// <returns>DiagramObject</returns>
    internal static EA.DiagramObject FindDiagramObjectByStereotype(EA.Diagram diagram, string elementStereotype)
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;

      foreach (EA.DiagramObject dob in diagram.DiagramObjects)
      {
        //get the corresponding element
        EA.Element elmt = rOpen.GetElementByID(dob.ElementID);
        if (elmt != null)
        {
          if (elmt.Stereotype == elementStereotype)
          {
            return dob;
          }
        }
      }
      return null;
    }



    internal static EA.Collection GetDiagramElements(EA.Diagram diagram)
    {
      string sql = @"SELECT * FROM t_object WHERE Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=" + diagram.DiagramID.ToString() + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      // The value 2 is passed as the second argument of GetElementSet. That argument selects how
      // the first argument is read; the SELECT built here relies on it being run as SQL.
      return rOpen.GetElementSet(sql, 2);
    }



    internal static EA.Collection GetDiagramNonPackageElements(EA.Diagram diagram)
    {
      string sql = @"SELECT * FROM t_object WHERE Object_Type NOT IN('Package') AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=" + diagram.DiagramID.ToString() + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      return rOpen.GetElementSet(sql, 2);
    }




    internal static System.Collections.Generic.List<EA.Element> GetElementsInDiagramPackages(EA.Diagram diagram)
    {
      // This reads the repository only to fail early when the RepositoryManager is not
      // initialised; the value is discarded.
      _ = RepositoryManager.Instance.Repository;

      System.Collections.Generic.List<EA.Element> elements = new System.Collections.Generic.List<EA.Element>();

      foreach (EA.Package package in GetDiagramPackages(diagram))
      {
        foreach (EA.Element element in package.Elements)
        {
          elements.Add(element);
        }
      }
      return elements;
    }




    /// <summary>
    /// Passes the same mode 2 to GetElementSet as the other queries, so the string is run as SQL.
    /// </summary>
    internal static EA.Collection GetDiagramModelElements(EA.Diagram diagram)
    {
      // Excludes packages, notes, texts and boundaries
      string sql = @"SELECT * FROM t_object WHERE Object_Type NOT IN('Package', 'Note', 'Text', 'Boundary') AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=" + diagram.DiagramID.ToString() + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      return rOpen.GetElementSet(sql, 2);
    }



    internal static EA.Collection GetDiagramElementsExcludingAnnotations(EA.Diagram diagram)
    {
      string sql = @"SELECT * FROM t_object WHERE Object_Type NOT IN('Note', 'Text', 'Boundary') AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=" + diagram.DiagramID.ToString() + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      return rOpen.GetElementSet(sql, 2);
    }




    internal static System.Collections.Generic.List<EA.Element> GetDiagramElementsOfPreferredTypes(EA.Diagram diagram)
    {
      _ = RepositoryManager.Instance.Repository;

      System.Collections.Generic.List<EA.Element> elements = new System.Collections.Generic.List<EA.Element>();

      // GetDiagramPackages returns null when the ID query fails, and foreach over null throws
      // here.
      foreach (EA.Package package in GetDiagramPackages(diagram))
      {
        foreach (EA.Element element in package.Elements)
        {
          // Elements are taken from the contents of packages shown on the diagram, not from the
          // elements placed on it directly.
          if (System.Linq.Enumerable.Contains(ElementHelper.PrimaryElementTypes, element.Type))
          {
            elements.Add(element);
          }
        }
      }
      return elements;
    }



    internal static EA.Element[] GetSortedDiagramElementsArray(EA.Diagram diagram)
    {
      System.Collections.Generic.List<EA.Element> xx =
      GetSortedDiagramElements(diagram);

      if (xx == null)
      {
        return null;
      }

      return xx.ToArray();
    }




    internal static System.Collections.Generic.List<EA.Element> GetSortedDiagramElements(EA.Diagram diagram)
    {
      System.Collections.Generic.List<EA.Element> elements = new System.Collections.Generic.List<EA.Element>();
      System.Collections.Generic.SortedList<string, EA.Element> sortedList = new System.Collections.Generic.SortedList<string, EA.Element>();

      foreach (EA.Element element in GetDiagramElementsOfPreferredTypes(diagram))
      {
        try
        {
          // SortedList rejects duplicate keys, so only the first element of each name is kept, and
          // the package contents win over diagram elements. A null name also throws and is
          // skipped. Ordering uses the current culture's string comparison.
          sortedList.Add(element.Name, element);
        }
        catch (System.Exception)
        {
          ; // an element with the same name is already present
        }
      }
      foreach (EA.Element element in GetDiagramModelElements(diagram))
      {
        try
        {
          sortedList.Add(element.Name, element);
        }
        catch (System.Exception)
        {
          ; // an element with the same name is already present
        }
      }

      foreach (System.Collections.Generic.KeyValuePair<string, EA.Element> eaElement in sortedList)
      {
        elements.Add(eaElement.Value);
      }

      return elements;
    }



    internal static System.Collections.Generic.List<int> GetConnectorIdsForDiagram(EA.Diagram diagram, VisibilityFilter diagramLinkVisibility, ModelingItemType connectorModelingItemType, ModelingItemType StartObjectModelingItemType, ModelingItemType endObjectModelingItemType)
    {
      System.Collections.Generic.List<int> lstConnectorIDs = new System.Collections.Generic.List<int>();

      string baseSql = string.Format(@"
            SELECT c.Connector_ID
            FROM t_connector c
            JOIN t_object oStart ON c.Start_Object_ID = oStart.Object_ID
            JOIN t_object oEnd ON c.End_Object_ID = oEnd.Object_ID
            JOIN t_diagramlinks dl ON c.Connector_ID = dl.ConnectorID
            WHERE dl.DiagramID = {0}", diagram.DiagramID);

      // A null connector type returns an empty list, not all connectors, so callers must always
      // give one.
      if (connectorModelingItemType == null)
      {
        return lstConnectorIDs;
      }
      // Filter by connector type
      if (!string.IsNullOrEmpty(connectorModelingItemType.ItemType))
      {
        // The type test uses ItemType, but the literal compared is ItemTypeInDatabase, which may
        // differ from the ItemType stored for the model.
        baseSql += " AND c.Connector_Type = '" + QuoteSqlLiteral(connectorModelingItemType.ItemTypeInDatabase) + "'";
      }

      // Filter by connector stereotype
      if (!string.IsNullOrEmpty(connectorModelingItemType.ItemStereotype))
      {
        baseSql += " AND c.stereotype = '" + QuoteSqlLiteral(connectorModelingItemType.ItemStereotype) + "'";
      }

      // Filter by start object type and stereotype
      if (StartObjectModelingItemType != null)
      {
        if (!string.IsNullOrEmpty(StartObjectModelingItemType.ItemType))
        {
          baseSql += " AND oStart.Object_Type  = '" + QuoteSqlLiteral(StartObjectModelingItemType.ItemType) + "'";
        }
        if (!string.IsNullOrEmpty(StartObjectModelingItemType.ItemStereotype))
        {
          baseSql += " AND oStart.Stereotype  = '" + QuoteSqlLiteral(StartObjectModelingItemType.ItemStereotype) + "'";
        }
      }

      // Filter by end object type and stereotype
      if (endObjectModelingItemType != null)
      {
        if (!string.IsNullOrEmpty(endObjectModelingItemType.ItemType))
        {
          baseSql += " AND oEnd.Object_Type  = '" + QuoteSqlLiteral(endObjectModelingItemType.ItemType) + "'";
        }
        if (!string.IsNullOrEmpty(endObjectModelingItemType.ItemStereotype))
        {
          baseSql += " AND oEnd.Stereotype  = '" + QuoteSqlLiteral(endObjectModelingItemType.ItemStereotype) + "'";
        }
      }

      // Apply link visibility flag
      if (diagramLinkVisibility == VisibilityFilter.Visible)
      {
        baseSql += " AND dl.Hidden = 0";
      }
      else if (diagramLinkVisibility == VisibilityFilter.Hidden)
      {
        baseSql += " AND dl.Hidden = 1";
      }


      baseSql = SqlHelper.PrepareQuery(baseSql, true);



      // SQLQuery returns its rows as XML. Each row is a Row node whose child is named after the
      // selected column.
      string connectorIDsXml = RepositoryManager.Instance.Repository.SQLQuery(baseSql);

      XmlDocument xmlDoc = new XmlDocument();
      // Clearing the resolver stops any DTD or external entity in the returned XML from being
      // fetched.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml(connectorIDsXml);

      // Iterate through XML nodes and populate the list
      foreach (XmlNode idNode in xmlDoc.SelectNodes("//Row"))
      {
        int connectorID;
        // idNode["Connector_ID"] is null when the column name is returned with different casing,
        // and InnerText would then throw.
        if (int.TryParse(idNode["Connector_ID"].InnerText, out connectorID))
        {
          lstConnectorIDs.Add(connectorID);
        }
      }

      return lstConnectorIDs;
    }


    internal static EA.Collection GetElementsOfTypeInDiagram(EA.Diagram diagram, ModelingItemType modelingItemType)
    {
      string sql = StereotypedPackageScope.BuildItemTypeQuery(modelingItemType);
      // BuildItemTypeQuery must return a SELECT with a WHERE clause already open, since the
      // condition is appended with AND.
      sql += " AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=" + diagram.DiagramID.ToString() + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      return rOpen.GetElementSet(sql, 2);
    }



    internal static EA.Element[] GetDiagramElementsOfType(EA.Diagram diagram, ModelingItemType modelingItemType)
    {
      System.Collections.Generic.List<EA.Element> xx =
      GetUniqueDiagramElementsOfType(diagram, modelingItemType);

      if (xx == null)
      {
        return null;
      }

      return xx.ToArray();
    }



    internal static System.Collections.Generic.List<EA.Element> GetUniqueDiagramElementsOfType(EA.Diagram diagram, ModelingItemType modelingItemType)
    {
      System.Collections.Generic.List<EA.Element> elements = new System.Collections.Generic.List<EA.Element>();
      System.Collections.Generic.SortedList<string, EA.Element> sortedList = new System.Collections.Generic.SortedList<string, EA.Element>();

      EA.Collection diagramObjectsOfPackageForModelingItemType = GetPackageElementsOfType(diagram, modelingItemType);
      if (diagramObjectsOfPackageForModelingItemType != null)
      {
        foreach (EA.Element element in diagramObjectsOfPackageForModelingItemType)
        {
          try
          {
            sortedList.Add(element.Name, element);
          }
          catch (System.Exception)
          {
            ; // an element with the same name is already present
          }
        }
      }
      EA.Collection diagramObjectsOfModelingItemType = GetElementsOfTypeInDiagram(diagram, modelingItemType);
      if (diagramObjectsOfModelingItemType != null)
      {
        foreach (EA.Element element in diagramObjectsOfModelingItemType)
        {
          try
          {
            sortedList.Add(element.Name, element);
          }
          catch (System.Exception)
          {
            ; // an element with the same name is already present
          }
        }
      }

      foreach (System.Collections.Generic.KeyValuePair<string, EA.Element> eaElement in sortedList)
      {
        elements.Add(eaElement.Value);
      }

      return elements;
    }




    internal static EA.Collection GetPackageElementsOfType(EA.Diagram diagram, ModelingItemType modelingItemType)
    {
      _ = RepositoryManager.Instance.Repository;


      System.Collections.Generic.List<int> lstPkgIDs = GetDiagramPackageIds(diagram);


      // With no packages on the diagram, null is returned instead of running an IN () query, which
      // would be invalid SQL.
      if (lstPkgIDs == null || lstPkgIDs.Count == 0)
      {
        return null;
      }

      string baseSqlewPkgsDiagObjs = StereotypedPackageScope.BuildItemTypeQuery(modelingItemType);

      // Builds a list such as "Package_ID IN (12,40,57)" from the IDs in order.
      baseSqlewPkgsDiagObjs = baseSqlewPkgsDiagObjs + " AND Package_ID IN (";

      bool bFirstItem = true;

      foreach (int pkgID in lstPkgIDs)
      {
        if (!bFirstItem) { baseSqlewPkgsDiagObjs = baseSqlewPkgsDiagObjs + ","; };
        baseSqlewPkgsDiagObjs = baseSqlewPkgsDiagObjs + pkgID.ToString();
        bFirstItem = false;
      }

      baseSqlewPkgsDiagObjs = baseSqlewPkgsDiagObjs + ")";

      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      return rOpen.GetElementSet(baseSqlewPkgsDiagObjs, 2);
    }




    /// <summary>
    /// Given an Enterprise Architect diagram, retrieve the IDs of the packages shown in that diagram.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns>List&lt;int&gt;</returns>
    internal static System.Collections.Generic.List<int> GetDiagramPackageIds(EA.Diagram diagram)
    {
      _ = RepositoryManager.Instance.Repository;
      // For package objects, PDATA1 holds the ID of the package they represent, not the object's
      // own ID.
      string sqlSelectPackageIds =
    "SELECT PDATA1 AS RRRESULTTT FROM t_object WHERE Object_Type = 'Package' AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID = " + diagram.DiagramID.ToString() + ")";
      return SqlHelper.SelectIntValues(sqlSelectPackageIds);
    }



    /// <summary>
    /// Given an Enterprise Architect diagram, retrieve the packages shown in that diagram.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns>List&lt;Package&gt;</returns>
    internal static System.Collections.Generic.List<EA.Package> GetDiagramPackages(EA.Diagram diagram)
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      System.Collections.Generic.List<EA.Package> lstPackages = new System.Collections.Generic.List<EA.Package>();

      string sqlSelectPackageIds =
    "SELECT PDATA1 AS RRRESULTTT FROM t_object WHERE Object_Type = 'Package' AND Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID = " + diagram.DiagramID.ToString() + ")";
      List<int> lstPackagesIDs = SqlHelper.SelectIntValues(sqlSelectPackageIds);
      if (lstPackagesIDs == null)
      {
        return null;
      }

      foreach (int packageID in lstPackagesIDs)
      {
        EA.Package package = rOpen.GetPackageByID(packageID);
        if (package != null)
        {
          lstPackages.Add(package);
        }
      }

      return lstPackages;
    }




    /// <summary>
    /// Creates a diagram with the given name and type in a parent package.
    /// </summary>
    /// <param name="sDiagramName"></param>
    /// <param name="parentPackage"></param>
    /// <param name="sDiagramType"></param>
    /// <param name="bRefresh"></param>
    /// <returns>EA.Diagram</returns>
    internal static EA.Diagram AddDiagramToPackage(string sDiagramName, EA.Package parentPackage, string sDiagramType, bool bRefresh = true)
    {
      EA.Diagram diagram = null;
      if (parentPackage != null)
      {
        try
        {
          diagram = parentPackage.Diagrams.AddNew(sDiagramName, sDiagramType);
          // The catch clears the returned diagram, but a diagram added before Update failed may
          // still be in the collection.
          diagram.Update();
        }
        catch (System.Exception ee)
        {
          Norvimex.Logging.Logger.LogError("Cannot add diagram '" + sDiagramName + "'\r\nto package '" + parentPackage.Name + "'\r\n" + "" + "\r\n" + ee.Message, false);
          diagram = null;
        }


        // The refresh runs even when creation failed.
        if (bRefresh)
        {
          parentPackage.Element.Refresh();
          // Reloading the package makes the project browser show the new diagram.
          RepositoryManager.Instance.Repository.ReloadPackage(parentPackage.PackageID);
        }

        return diagram;
      }
      return null;
    }





    /// <summary>
    /// Creates a diagram with the given name and type in a parent element.
    /// </summary>
    /// <param name="sDiagramName"></param>
    /// <param name="parentElement"></param>
    /// <param name="sDiagramType"></param>
    /// <param name="bRefresh"></param>
    /// <returns>EA.Diagram</returns>
    internal static EA.Diagram AddDiagramToElement(string sDiagramName, EA.Element parentElement, string sDiagramType, bool bRefresh = true)
    {
      EA.Diagram diagram = null;
      if (parentElement != null)
      {
        try
        {
          diagram = parentElement.Diagrams.AddNew(sDiagramName, sDiagramType);
          diagram.Update();
        }
        catch (System.Exception ee)
        {
          Norvimex.Logging.Logger.LogError("Cannot add diagram '" + sDiagramName + "'\r\nto element '" + parentElement.Name + "'\r\n" + "" + "\r\n" + ee.Message, false);
          diagram = null;
        }
        if (bRefresh)
        {
          parentElement.Refresh();
          // A diagram under an element is shown through the element's package, so that package is
          // reloaded.
          RepositoryManager.Instance.Repository.ReloadPackage(parentElement.PackageID);
        }

        return diagram;
      }
      return null;
    }




    /// <summary>
    /// Opens a diagram in Enterprise Architect and shows it in the project browser.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns>void</returns>
    internal static void OpenDiagramInProject(EA.Diagram diagram)
    {
      if (RepositoryManager.IsInitialized)
      {
        EA.Repository rOpen = RepositoryManager.Instance.Repository;
        rOpen.OpenDiagram(diagram.DiagramID);
        // Open diagrams are refreshed before activating, so the newly opened one shows current
        // data.
        rOpen.RefreshOpenDiagrams(true);
        rOpen.ActivateDiagram(diagram.DiagramID);
        rOpen.ShowInProjectView(diagram);
      }
    }



    /// <summary>
    /// Reloads the current diagram in Enterprise Architect.
    /// </summary>
    internal static void ReloadCurrentDiagram()
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      EA.Diagram diag = rOpen.GetCurrentDiagram();
      if (diag != null)
      {
        rOpen.ReloadDiagram(diag.DiagramID);
      }
    }



    /// <summary>
    /// Saves the current diagram in Enterprise Architect.
    /// </summary>
    internal static void SaveCurrentDiagram()
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      EA.Diagram diag = rOpen.GetCurrentDiagram();
      if (diag != null)
      {
        rOpen.SaveDiagram(diag.DiagramID);
      }
    }



    internal static bool ReorderDiagramInParent(int iDiagramID)
    {
      EA.Repository rOpen = RepositoryManager.Instance.Repository;
      EA.Diagram eaDiagram = rOpen.GetDiagramByID(iDiagramID);

      if (eaDiagram == null)
      {
        return false;
      }
      // ParentID 0 means the diagram belongs directly to its package rather than to an element.
      if (eaDiagram.ParentID == 0)
      {
        PackageHelper ENorvimexPackage2 = new PackageHelper(eaDiagram.PackageID);
        ENorvimexPackage2.RemoveOwnedDiagram(eaDiagram);
      }
      else
      {
        ElementHelper ENorvimexElement2 = new ElementHelper(eaDiagram.ParentID);
        ENorvimexElement2.RemoveDiagram(eaDiagram);

      }
      return true;
    }



    /// <summary>
    /// Copies the properties of a template diagram to another diagram: 
    /// meta type, stereotype, extended stereotype, author, extended style, StyleEx, swimlanes,
    /// package contents and details visibility, orientation, scale and notes.
    /// The destination diagram is not updated.
    /// </summary>
    /// <param name="fromDiagram">The source diagram whose properties are to be copied.</param>
    /// <param name="toDiagram">The destination diagram that will receive the copied properties.</param>
    /// <returns>void</returns>
    internal static void CopyDiagramProperties(EA.Diagram fromDiagram, EA.Diagram toDiagram)
    {
      toDiagram.MetaType = fromDiagram.MetaType;
      toDiagram.Stereotype = fromDiagram.Stereotype;
      toDiagram.StereotypeEx = fromDiagram.StereotypeEx;
      toDiagram.Author = fromDiagram.Author;
      toDiagram.ExtendedStyle = fromDiagram.ExtendedStyle;
      // The copied StyleEx carries the MDGDgm value, so the copy reports the same qualified
      // diagram name as the template.
      toDiagram.StyleEx = fromDiagram.StyleEx; // Norvimex Fully Qualified Diagram Name is here
      toDiagram.Swimlanes = fromDiagram.Swimlanes;
      toDiagram.ShowPackageContents = fromDiagram.ShowPackageContents;
      toDiagram.ShowDetails = fromDiagram.ShowDetails;
      toDiagram.Orientation = fromDiagram.Orientation;
      toDiagram.Scale = fromDiagram.Scale;
      toDiagram.Notes = fromDiagram.Notes;
    }



    internal static bool SetDiagramProperty(EA.Diagram diagram, string sDiagramPropertyName, string sDiagramPropertyValue)
    {
      if (diagram == null)
      {
        return false;
      }

      if (string.IsNullOrEmpty(sDiagramPropertyName) || sDiagramPropertyValue == null)
      {
        return false;
      }


      bool bResult = false;
      // Parsed before the branch so the FreezeVisible case can edit it. Other branches ignore it.
      PropertyValueList styleValues = new PropertyValueList(diagram.StyleEx);

      if (sDiagramPropertyName.Equals("Name", System.StringComparison.OrdinalIgnoreCase))
      {
        diagram.Name = sDiagramPropertyValue;
      }
      else if (sDiagramPropertyName.Equals("Stereotype", System.StringComparison.OrdinalIgnoreCase))
      {
        diagram.Stereotype = sDiagramPropertyValue;
      }
      else if (sDiagramPropertyName.Equals("Locked", System.StringComparison.OrdinalIgnoreCase))
      {
        if (sDiagramPropertyValue.Equals(bool.TrueString, System.StringComparison.OrdinalIgnoreCase))
        {
          diagram.IsLocked = true;
        }
        else if (sDiagramPropertyValue.Equals(bool.FalseString, System.StringComparison.OrdinalIgnoreCase))
        {
          diagram.IsLocked = false;
        }
        else { bResult = true; }
      }
      else if (sDiagramPropertyName.Equals("FreezeVisible", System.StringComparison.OrdinalIgnoreCase))
      {
        if (sDiagramPropertyValue.Equals(bool.TrueString, System.StringComparison.OrdinalIgnoreCase))
        {
          // DLKO=1 is the StyleEx flag set for FreezeVisible=True, and removing it turns that
          // state off.
          styleValues.SetValue("DLKO", "1");
          diagram.StyleEx = styleValues.Text;
        }
        else if (sDiagramPropertyValue.Equals(bool.FalseString, System.StringComparison.OrdinalIgnoreCase))
        {
          styleValues.RemoveValue("DLKO");
          diagram.StyleEx = styleValues.Text;
        }
        else { bResult = true; }
      }
      else
      {
        Norvimex.Logging.Logger.LogError("Unsupported diagram property name: " + sDiagramPropertyName, false);
        return false;
      }

      if (bResult) { Norvimex.Logging.Logger.LogError("Unsupported diagram property name/value pair: " + sDiagramPropertyName + "=" + sDiagramPropertyValue, false); return false; }

      // Update is reached only after a supported name with an accepted value.
      diagram.Update();
      return true;
    }




    internal static EA.Diagram GetOrCreateDiagramFromTemplate(string diagramName, EA.Element parentElement, EA.Diagram templateDiagram)
    {
      EA.Diagram diagram = null;

      foreach (EA.Diagram diagramOfParentElement in parentElement.Diagrams)
      {
        if (diagramName.Equals(diagramOfParentElement.Name))
        {
          diagram = diagramOfParentElement;

          // Reusing a diagram of the same name first empties it, then deletes GENERATED elements
          // no longer shown on any diagram in the whole repository, not only this one.
          ClearDiagramObjects(diagram); // i.e. before updating a diagram of the same name
          ElementQueries.DeleteElementsBySql("select * from t_object where version = 'GENERATED' and object_id not in (select distinct object_id from t_diagramobjects)", null);
          break;
        }

      }
      if (diagram == null)
      {
        // The type comes from the template, and CopyDiagramProperties then overwrites the other
        // settings.
        diagram = AddDiagramToElement(diagramName, parentElement, templateDiagram.Type);
      }

      if (diagram != null)
      {
        CopyDiagramProperties(templateDiagram, diagram);
        // GENERATED marks the diagram for the reuse path above.
        diagram.Version = "GENERATED";
        diagram.Update();
      }

      return diagram;
    }




    /// <summary>
    /// Searches the template packages for prefilled diagram types for a diagram whose StyleEx names the diagram type sDiagramType,
    /// and returns the package of the first such diagram.
    /// </summary>
    /// <param name="sDiagramType"></param>
    /// <param name="packageOfTemplatePackagesForPrefilledDiagramTypes"></param>
    /// <returns></returns>
    internal static EA.Package FindTemplatePackageForDiagramType(string sDiagramType, EA.Package packageOfTemplatePackagesForPrefilledDiagramTypes)
    {
      if (string.IsNullOrEmpty(sDiagramType) || packageOfTemplatePackagesForPrefilledDiagramTypes == null)
      {
        return null;
      }
      RepositoryManager singletonNorvimexAddinInstance = RepositoryManager.Instance;
      EA.Package packageOfDiagramOfTypeOfTemplate = null;

      SqlDialect eNorvimexLibraryDiagram = new SqlDialect(singletonNorvimexAddinInstance.Repository);

      // The LIKE wildcards are rewritten per database by ReplaceWildcards, and only those three
      // back ends are handled.
      if (!singletonNorvimexAddinInstance.IsAccessSqlServerOrSqlite())
      {
        return null;
      }

      try
      {
        // The parameter packageOfTemplatePackagesForPrefilledDiagramTypes only gates the null
        // check. The search looks in the children of every package object with that stereotype.
        // The IDs returned are diagram IDs despite the variable name.
        List<int> strPackageIdofTemplateDiagramOfType = SqlHelper.SelectIntColumn(SqlHelper.ReplaceWildcards("select Diagram_ID from t_diagram where StyleEx LIKE '#WC#MDGDgm=" + QuoteSqlLiteral(sDiagramType) +
          "#WC#' AND t_diagram.Package_ID IN (select Package_ID from t_package where t_package.Parent_ID in (SELECT " + eNorvimexLibraryDiagram.PdataColumn + " FROM t_object where object_type = 'Package' and stereotype = 'LNCONT_TemplatePackagesForPrefilledDiagramTypes'))"), "Diagram_ID", true);
        if (strPackageIdofTemplateDiagramOfType != null)
        { // the first diagram found is used
          foreach (int iPackageId in strPackageIdofTemplateDiagramOfType)
          {
            EA.Diagram diagramOfTypeOfTemplate = singletonNorvimexAddinInstance.Repository.GetDiagramByID(iPackageId);
            if (diagramOfTypeOfTemplate != null)
            {
              return singletonNorvimexAddinInstance.Repository.GetPackageByID(diagramOfTypeOfTemplate.PackageID);
            }
          }
        }
      }
      catch (System.Exception)
      {
      }

      return packageOfDiagramOfTypeOfTemplate;
    }




    internal static EA.Package FindTemplatePackageForDiagram(EA.Diagram diagram, EA.Package packageOfTemplatePackagesForPrefilledDiagramTypes)
    {
      return FindTemplatePackageForDiagramType(GetDiagramQualifiedName(diagram), packageOfTemplatePackagesForPrefilledDiagramTypes);
    }



    /// <summary>
    /// Creates the package hosting a diagram by cloning, under the diagram's package, the template package found for the diagram's type.
    /// Returns null for diagrams that are themselves templates or when no template package is found.
    /// </summary>
    /// <param name="aDiagram"></param>
    /// <returns></returns>
    internal static EA.Package CreateHostingPackageForDiagram(EA.Diagram aDiagram)
    {
      EA.Package packageForHostingDiagram = null;
      try
      {
        EA.Package extractTemplateDiagramFromThisPackage = ConnectorCatalog.LanguageConfiguration.Instance.PrefilledDiagramTemplatesPackage;

        if (extractTemplateDiagramFromThisPackage == null)
        {
          return null;
        }

        if (IsTemplateDiagram(aDiagram, extractTemplateDiagramFromThisPackage))
        {
          return null;
        }

        EA.Package packageOfTemplateDiagramForRoot = FindTemplatePackageForDiagram(aDiagram, extractTemplateDiagramFromThisPackage);
        // Cloning puts the copy under the diagram's own package, with the template package's name.
        EA.Package packageOfCurrentlyProcessedDiaram = RepositoryManager.Instance.Repository.GetPackageByID(aDiagram.PackageID);

        if (packageOfTemplateDiagramForRoot != null)
        {
          packageForHostingDiagram = PackageHelper.ClonePackageUnder(packageOfTemplateDiagramForRoot, packageOfCurrentlyProcessedDiaram, packageOfTemplateDiagramForRoot.Name);
        }
      }
      catch (System.Exception)
      {
      }

      return packageForHostingDiagram;
    }




    /// <summary>
    /// Add a note element containing sNote to the package of the diagram and show it in the diagram.
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="sNoteElementName"></param>
    /// <param name="sNote"></param>
    /// <param name="sVersion"></param>
    /// <param name="sPositionInDiagram"></param>
    /// <param name="zOrder"></param>
    /// <returns></returns>
    internal static EA.DiagramObject AddNoteToDiagram(EA.Diagram diagram, string sNoteElementName, string sNote,
      string sVersion, string sPositionInDiagram = null, int zOrder = 0)
    {
      if (
        diagram == null ||
        string.IsNullOrEmpty(sNote) ||
        string.IsNullOrEmpty(sVersion)
      )
      {
        return null;
      }

      EA.Package package = RepositoryManager.Instance.Repository.GetPackageByID(diagram.PackageID);


      if (package == null)
      {
        return null;
      }

      try
      {
        char[] charTrimChars = { ' ' };
        // The element name is derived from the note text by TruncateAtAny, and an empty result
        // aborts before anything is added.
        string sElementName = Norvimex.Reporting.TextHelper.TruncateAtAny(sNote, charTrimChars);

        if (string.IsNullOrEmpty(sElementName))
        {
          return null;
        }
        // A new note is added every time, so that earlier messages are kept.
        EA.Element noteElement = package.Elements.AddNew(sElementName, "Note");
        noteElement.Version = sVersion;
        noteElement.Notes = sNote;
        noteElement.Update();

        if (sPositionInDiagram == null)
        {
          // Diagram y values are negative downward. The start of -10 puts an empty diagram's note
          // from -20 to -120. With a lowest bottom of -300, the note spans -310 to -410 and x 10
          // to 600.
          int top = -10;
          int left = 0;
          // Finds the lowest diagram object and places the note below it
          foreach (EA.DiagramObject diagramObject in diagram.DiagramObjects)
          {
            if (diagramObject.bottom < top /* beware y-axis reversed */)
            {
              top = diagramObject.bottom;
            }
          }
          sPositionInDiagram = BoundsFormatter.FormatBounds(left + 10, left + 600, top - 10, top - 110);
        }

        return AddElementToDiagram(diagram, noteElement.ElementID, sPositionInDiagram, zOrder);
      }
      catch (System.Exception)
      {
      }

      return null;
    }





    internal static EA.DiagramObject AddElementToDiagram(EA.Diagram diagram, int iElementId, string sPositionInDiagram = null, int zOrder = 0)
    {
      // The default box spans x 10 to 600 and y -10 to -20.
      string sDiagramObjectPositionInDiagram = sPositionInDiagram == null ?
        BoundsFormatter.FormatBounds(10, 600, -10, -20) :
        sPositionInDiagram;

      EA.DiagramObject diagramObject = (EA.DiagramObject)diagram.DiagramObjects.AddNew(sDiagramObjectPositionInDiagram, "");
      diagramObject.ElementID = iElementId;
      diagramObject.Sequence = zOrder;
      diagramObject.Update();
      return diagramObject;
    }




    /// <summary>
    /// Adds to a diagram a diagram object showing the element of a template diagram object, at the same place
    /// and with its style and font size.
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="templateDO"></param>
    /// <param name="zOrder"></param>
    /// <returns></returns>
    internal static EA.DiagramObject AddDiagramObjectFromTemplate(EA.Diagram diagram, EA.DiagramObject templateDO, int zOrder = 0)
    {
      string sDiagramObjectPositionInDiagram = BoundsFormatter.FormatBounds(
        templateDO.left,
        templateDO.right,
        templateDO.top,
        templateDO.bottom
        );

      EA.DiagramObject diagramObject = (EA.DiagramObject)diagram.DiagramObjects.AddNew(sDiagramObjectPositionInDiagram, "");
      diagramObject.ElementID = templateDO.ElementID;
      CopyDiagramObjectStyle(templateDO, diagramObject, zOrder);
      diagramObject.Update();
      return diagramObject;
    }




    /// <summary>
    /// Copies style and font size from a template diagram object and sets the z-order.
    /// </summary>
    /// <param name="templateDO"></param>
    /// <param name="recipientDO"></param>
    /// <param name="zOrder"></param>
    internal static EA.DiagramObject CopyDiagramObjectStyle(EA.DiagramObject templateDO, EA.DiagramObject recipientDO, int zOrder = 0)
    {
      recipientDO.Style = templateDO.Style;
      recipientDO.fontSize = templateDO.fontSize;
      // Sequence sets the z-order. The recipient is not updated here; callers call Update.
      recipientDO.Sequence = zOrder;
      return recipientDO;
    }




    /// <summary>
    /// Simple reset of a diagram removing all its diagram objects.
    /// </summary>
    /// <param name="diagram"></param>
    /// <returns>bool</returns>
    internal static bool ClearDiagramObjects(EA.Diagram diagram)
    {
      if (diagram == null)
      {
        return false;
      }
      int iMax = diagram.DiagramObjects.Count;
      if (iMax == 0)
      {
        return true;
      }
      // Deletes from the last index down so the indices still to visit do not shift after each
      // DeleteAt. The index is a short, so a diagram with more than 32767 objects would overflow
      // the start value.
      for (short i = (short)(iMax - 1); i >= 0; i--)
      {
        diagram.DiagramObjects.DeleteAt(i, true);
      }
      diagram.Update();
      return true;
    }





    /// <summary>
    /// Empty the diagram, BUT keep the diagram objects of the element IDs specified in a list
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="liKeepElementIDs"></param>
    /// <param name="nbExceptionalElementIdsFound"></param>
    /// <returns></returns>
    internal static bool RemoveDiagramObjectsExcept(EA.Diagram diagram, List<int> liKeepElementIDs, out int nbExceptionalElementIdsFound)
    {
      nbExceptionalElementIdsFound = 0;
      if (diagram == null)
      {
        return false;
      }
      int iMax = diagram.DiagramObjects.Count;
      if (iMax == 0)
      {
        return true;
      }

      // Walks backwards so that deleting index i leaves the indices below it unchanged. Objects
      // whose element ID is kept are counted even though they stay in place.
      for (short i = (short)(iMax - 1); i >= 0; i--)
      {
        EA.DiagramObject dg = diagram.DiagramObjects.GetAt(i);
        // A null liKeepElementIDs throws here. A duplicate ID in the list is still counted only
        // once per kept diagram object.
        bool xx = liKeepElementIDs.Contains(dg.ElementID);
        if (xx)
        {
          nbExceptionalElementIdsFound = nbExceptionalElementIdsFound + 1;
        }
        if (dg != null && false == xx)
        {
          diagram.DiagramObjects.DeleteAt(i, true);
        }
      }
      diagram.Update();
      return true;
    }





    /// <summary>
    /// Deletes only the first occurence of a diagram object attached to a specific element ID in the diagram objects collection of a diagram
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="iElementID"></param>
    /// <returns></returns>
    internal static bool RemoveDiagramObjectForElement(EA.Diagram diagram, int iElementID)
    {
      if (diagram == null)
      {
        return false;
      }
      short i = 0;
      foreach (EA.DiagramObject diagObj2 in diagram.DiagramObjects)
      {
        if (diagObj2.ElementID == iElementID)
        {
          // Deleting inside the foreach is safe only because the method returns at once and never
          // resumes the enumeration.
          diagram.DiagramObjects.DeleteAt((short)i, true);
          diagram.Update();
          return true;
        }
        i++;
      }
      // Returns true whether or not a matching object was found, so the result only tells whether
      // the diagram was null.
      return true;
    }




    /// <summary>
    /// Replaces a diagram object by a new one at the same place showing another element,
    /// with the style, font, colors and z-order of the replaced one.
    /// </summary>
    /// <param name="diagram"></param>
    /// <param name="diagramObjectToBeReplaced"></param>
    /// <param name="newELement"></param>
    /// <returns>EA.DiagramObject</returns>
    internal static EA.DiagramObject ReplaceDiagramObjectElement(EA.Diagram diagram, EA.DiagramObject diagramObjectToBeReplaced, EA.Element newELement)
    {
      int iDiagramID = diagram.DiagramID;
      string diagramObjectPositionInDiagram = (new System.Text.StringBuilder("l=")
      .Append(diagramObjectToBeReplaced.left.ToString())
      .Append(";r=").Append(diagramObjectToBeReplaced.right.ToString())
      .Append(";t=").Append(diagramObjectToBeReplaced.top.ToString())
      .Append(";b=").Append(diagramObjectToBeReplaced.bottom.ToString())
      .Append(";")
      .ToString());
      int i_element_id = newELement.ElementID;


      string strStylingAttr = diagramObjectToBeReplaced.Style;

      // The position, style and element ID are read before the delete, because the replaced object
      // is removed from the diagram here. Only the first object showing that element is removed,
      // which may not be the one passed in if the element appears twice.
      RemoveDiagramObjectForElement(diagram, diagramObjectToBeReplaced.ElementID);


      EA.Diagram diagram2;
      // The diagram is fetched again by its ID so that the new object is added to a fresh
      // DiagramObjects collection rather than the one just changed by the delete.
      diagram2 = RepositoryManager.Instance.Repository.GetDiagramByID(iDiagramID);

      EA.DiagramObject diagramObject = diagram2.DiagramObjects.AddNew(diagramObjectPositionInDiagram, "");
      diagramObject.ElementID = i_element_id;

      diagramObject.Style = strStylingAttr;
      // The font, colors and z-order are still read from the removed object's in-memory wrapper
      // after the delete.
      diagramObject.fontSize = diagramObjectToBeReplaced.fontSize;
      diagramObject.FontColor = diagramObjectToBeReplaced.FontColor;
      diagramObject.BackgroundColor = diagramObjectToBeReplaced.BackgroundColor;
      diagramObject.BorderColor = diagramObjectToBeReplaced.BorderColor;
      diagramObject.Sequence = diagramObjectToBeReplaced.Sequence;
      diagramObject.Update();
      diagram2.Update();

      return diagramObject;
    }



    private static string QuoteSqlLiteral(string value)
    {
      // Doubling single quotes keeps the value inside its SQL string literal. For example, O'Neil
      // becomes O''Neil.
      return value == null ? null : value.Replace("'", "''");
    }
  }
}
