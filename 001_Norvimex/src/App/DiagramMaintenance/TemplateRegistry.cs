using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using EA;
using Norvimex.DiagramGeneration;
using Norvimex.Environment;
using Norvimex.Windows;


namespace App.DiagramMaintenance
{
	internal class TemplateElement
	{
		internal TemplateElement(EA.Element anElement, bool bIncludeMdgTaggedValues = false)
		{
			this.Element = anElement;
			this.LoadTaggedValues(bIncludeMdgTaggedValues);
		}

		private bool LoadTaggedValues(bool bIncludeMdgTaggedValues = false)
		{
			this.TaggedValues = new List<TaggedValueItem>();
			List<string> list = null;
			if (QuickLinksExport.Current2.MdgTechnology != null)
			{
				list = QuickLinksExport.Current2.MdgTechnology.GetStereotypeTags(this.Element.Stereotype);
			}
			Collection taggedValues = this.Element.TaggedValues;
			bool result;
			if (taggedValues != null)
			{
				foreach (object obj in taggedValues)
				{
					TaggedValue atv = (TaggedValue)obj;
					if (bIncludeMdgTaggedValues || list == null || !list.Contains(atv.Name))
					{
						TaggedValueItem item = new TaggedValueItem(atv);
						this.TaggedValues.Add(item);
					}
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		internal EA.Diagram FindDiagram()
		{
			TemplateRegistry templateRegistry = TemplateRegistry.GetInstance(true);
			EA.Diagram result;
			if (templateRegistry == null)
			{
				result = null;
			}
			else
			{
				if (templateRegistry.TargetPackage != null)
				{
					foreach (object obj in templateRegistry.TargetPackage.Diagrams)
					{
						EA.Diagram diagram = (EA.Diagram)obj;
						if (DiagramElementLoader.FindDiagramObject(this.Element, diagram) != null)
						{
							return diagram;
						}
					}
				}
				result = null;
			}
			return result;
		}

		internal List<string> TaggedValueNames
		{
			get
			{
				List<string> result;
				if (this.TaggedValues == null)
				{
					result = null;
				}
				else
				{
					List<string> list = new List<string>();
					foreach (TaggedValueItem item in this.TaggedValues)
					{
						list.Add(item.TagName);
					}
					result = list;
				}
				return result;
			}
		}

		internal bool HasTaggedValue(string sTagName)
		{
			bool result;
			foreach (TaggedValueItem item in this.TaggedValues)
			{
				if (item.TagName == sTagName)
				{
					return true;
				}
			}
			result = false;
			return result;
		}

		internal EA.Diagram CreateDiagram()
		{
			TemplateRegistry templateRegistry = TemplateRegistry.GetInstance(true);
			EA.Diagram result;
			if (templateRegistry == null)
			{
				result = null;
			}
			else
			{
				EA.Package rootPackage = templateRegistry.TargetPackage;
				if (rootPackage != null)
				{
					EA.Diagram diagram = (EA.Diagram)rootPackage.Diagrams.AddNew(this.Element.Name, "Norvimex - Common::Free Text");
					diagram.Update();
					rootPackage.Element.Refresh();
					RepositoryHolder.Connection.ElementRepository.ReloadPackage(rootPackage.PackageID);
					result = diagram;
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		internal bool CopyTaggedValuesTo(EA.Element element)
		{
			bool result;
			if (element == null)
			{
				result = false;
			}
			else
			{
				foreach (TaggedValueItem item in this.TaggedValues)
				{
					ElementPropertyWriter.SetTaggedValue(element, item.TagName, item.IsMdgTagged);
				}
				result = true;
			}
			return result;
		}

		internal EA.Element Element;

		internal List<TaggedValueItem> TaggedValues;
	}

	internal class TemplateRegistry : PackageLocator, ISingletonCleanup
	{
		private TemplateRegistry(int ID) : base(ID)
		{
			global::Configuration.SingletonRegistry.Register(base.GetType().Name, this);
		}

		public void Cleanup()
		{
			this.TemplateElements = null;
			this.TemplatesByStereotype = null;
			TemplateRegistry.Instance = null;
		}

		internal static TemplateRegistry ResetInstance(bool bCreateTemplatePackageIfItDoesNotExist = true)
		{
			TemplateRegistry.Instance = null;
			return TemplateRegistry.Instance = TemplateRegistry.LoadInstance(bCreateTemplatePackageIfItDoesNotExist);
		}

		internal static TemplateRegistry GetInstance(bool bCreateTemplatePackageIfItDoesNotExist = true)
		{
			return TemplateRegistry.Instance ?? (TemplateRegistry.Instance = TemplateRegistry.LoadInstance(bCreateTemplatePackageIfItDoesNotExist));
		}

		internal static TemplateRegistry LoadInstance(bool bCreateTemplatePackageIfItDoesNotExist = false)
		{
			try
			{
				EA.Package package = TemplateRegistry.GetTemplatePackage(bCreateTemplatePackageIfItDoesNotExist);
				if (package != null)
				{
					TemplateRegistry.Instance = new TemplateRegistry(package.PackageID);
					TemplateRegistry.Instance.LoadTemplateElements();
				}
			}
			catch (Exception)
			{
				TemplateRegistry.Instance = null;
			}
			return TemplateRegistry.Instance;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Required here")]
		private static EA.Package GetTemplatePackage(bool bCreateTemplatePackageIfItDoesNotExist = true)
		{
			EA.Package result;
			try
			{
				EA.Package package = TemplateRegistry.FindTemplatePackage();
				if (package != null)
				{
					result = package;
				}
				else if (bCreateTemplatePackageIfItDoesNotExist)
				{
					result = TemplateRegistry.CreateTemplatePackage();
				}
				else
				{
					result = null;
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Required here")]
		private static EA.Package FindTemplatePackage()
		{
			EA.Package result;
			try
			{
				EA.Package package = null;
				int num = TemplateRegistry.GetTemplatePackageId();
				if (num != 0)
				{
					package = RepositoryHolder.Connection.ElementRepository.GetPackageByID(num);
				}
				result = package;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Required here")]
		private static int GetTemplatePackageId()
		{
			int result;
			try
			{
				result = NoteQueryParser.ExecuteScalarInt(TemplateRegistry.SelectTemplatePackageIdSql);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		private static EA.Package CreateTemplatePackage()
		{
			EA.Package result;
			if (NorvimexFeatures.ProductInfo.Current.IsNotAddIn)
			{
				result = null;
			}
			else
			{
				EA.Package package = PackageLocator.FindPackageByStereotype("LNCONT_Configuration", out _, false, true);
				if (package != null)
				{
					EA.Package package2 = null;
					try
					{
						package2 = PackageLocator.GetOrAddChildPackage(package, "Template Package For Element And Diagram Types", "otPackage");
						if (package2 != null)
						{
							package2 = TemplateRegistry.RegisterTemplatePackage(package2);
							if (package2 != null)
							{
								return package2;
							}
						}
					}
					catch (Exception)
					{
					}
					Utilities.MessageHelper.ShowError("Could not create template package under configuration package 'Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration'", false);
					result = null;
				}
				else
				{
					EA.Package package3 = PackageLocator.CreatePackagePath(new DiagramConversion.ElementPath("Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration / Template Package For Element And Diagram Types"), true);
					if (package3 == null)
					{
						result = null;
					}
					else
					{
						result = TemplateRegistry.RegisterTemplatePackage(package3);
					}
				}
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Required here")]
		private static EA.Package RegisterTemplatePackage(EA.Package package)
		{
			EA.Package result;
			try
			{
				string sp;
				if (TemplateRegistry.GetTemplatePackageId() == 0)
				{
					sp = string.Format(TemplateRegistry.InsertTemplatePackageIdSql, package.PackageID);
				}
				else
				{
					sp = string.Format(TemplateRegistry.UpdateTemplatePackageIdSql, package.PackageID);
				}
				if (NoteQueryParser.ExecuteNonQuery(sp))
				{
					DiagramElementLoader.ResetCache();
					RepositoryHolder.Connection.ElementRepository.RefreshModelView(0);
					result = TemplateRegistry.FindTemplatePackage();
				}
				else
				{
					result = null;
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		private bool LoadTemplateElements()
		{
			this.TemplateElements = PackageLocator.GetPackageElements(this.TargetPackage);
			this.TemplatesByStereotype = null;
			bool result;
			if (this.TemplateElements == null)
			{
				result = false;
			}
			else
			{
				this.TemplatesByStereotype = new Dictionary<string, TemplateElement>();
				foreach (EA.Element element in this.TemplateElements)
				{
					if (!string.IsNullOrEmpty(element.Stereotype) && !this.TemplatesByStereotype.ContainsKey(element.Stereotype))
					{
						this.TemplatesByStereotype.Add(element.Stereotype, new TemplateElement(element, false));
					}
				}
				result = true;
			}
			return result;
		}

		internal bool RemoveUnusedTemplateElements(string stereotype)
		{
			EA.Package package = TemplateRegistry.FindTemplatePackage();
			bool result;
			if (package == null)
			{
				result = true;
			}
			else if (!this.LoadTemplateElements())
			{
				result = true;
			}
			else
			{
				foreach (KeyValuePair<string, TemplateElement> keyValuePair in this.TemplatesByStereotype)
				{
					TemplateElement value = keyValuePair.Value;
					if (string.IsNullOrEmpty(stereotype) || !(value.Element.Stereotype != stereotype))
					{
						if (value.TaggedValues.Count == 0 && value.FindDiagram() == null)
						{
							ElementChangeService.SelectInBrowser(value.Element);
							if (Utilities.ConfirmationDialog.Ask("The template element " + value.Element.Name + " hasn't any custom property left.\r\n\r\nDelete it from the list?\r\n\r\nYou will still be able to delete it later from the template package '" + package.Name + "'", "Template Element Has No Custom Property"))
							{
								ElementChangeService.DeleteElement(value.Element);
							}
						}
					}
				}
				this.LoadTemplateElements();
				result = true;
			}
			return result;
		}

		internal TemplateElement GetTemplateElement(string stereotype)
		{
			TemplateElement result;
			TemplateElement templateElement;
			if (!this.TemplatesByStereotype.TryGetValue(stereotype, out templateElement))
			{
				result = null;
			}
			else
			{
				result = templateElement;
			}
			return result;
		}

		internal EA.Diagram GetDiagramForStereotype(string elementStereotype)
		{
			return this.GetTemplateElement(elementStereotype)?.FindDiagram();
		}

		internal TemplateElement GetOrCreateTemplateElement(string stereotype, bool bAddDiagramContainingNewElement = true)
		{
			TemplateElement templateElement = this.GetTemplateElement(stereotype);
			if (templateElement == null)
			{
				var create = Norvimex.Utilities.StereotypeNames.GetElementType(stereotype);
				EA.Element newElement = ElementChangeService.AddElement(this.TargetPackage, create, stereotype, true, null);
				if (newElement != null)
				{
					newElement.Refresh();
					templateElement = new TemplateElement(newElement, false);
					if (templateElement != null)
					{
						this.TemplatesByStereotype.Add(newElement.Stereotype, templateElement);
					}
				}
			}
			if (templateElement != null & bAddDiagramContainingNewElement)
			{
				EA.Diagram diagram = templateElement.FindDiagram();
				if (diagram == null)
				{
					diagram = templateElement.CreateDiagram();
					if (diagram != null)
					{
						DiagramObject diagramObject = (DiagramObject)diagram.DiagramObjects.AddNew(DiagramRects.Format(0, 0, 0, 0), "");
						diagramObject.ElementID = templateElement.Element.ElementID;
						diagramObject.Update();
						diagram.Update();
					}
				}
			}
			return templateElement;
		}

		internal bool ApplyTagToElements(string stereotype, string sTvName)
		{
			TemplateElement templateElement;
			bool result;
			if (!this.TemplatesByStereotype.TryGetValue(stereotype, out templateElement))
			{
				result = true;
			}
			else
			{
				Collection collection = ElementQueries.GetElementsByStereotype(stereotype);
				if (collection == null)
				{
					result = false;
				}
				else
				{
					foreach (object obj in collection)
					{
						EA.Element element = (EA.Element)obj;
						ElementPropertyWriter.SetTaggedValue(element, sTvName, false);
					}
					result = true;
				}
			}
			return result;
		}

		internal bool AllTemplateElementsValid()
		{
			TemplateRegistry templateRegistry = TemplateRegistry.LoadInstance(false);
			bool result;
			if (templateRegistry == null)
			{
				result = false;
			}
			else
			{
				foreach (EA.Element element in this.TemplateElements)
				{
					string stereotype = element.Stereotype;
					if (!templateRegistry.ValidateStereotype(stereotype, null))
					{
						return false;
					}
				}
				result = true;
			}
			return result;
		}

		internal bool IsStereotypeValid(string stereotype, EA.Element element = null)
		{
			TemplateRegistry templateRegistry = TemplateRegistry.LoadInstance(false);
			bool result;
			if (templateRegistry == null)
			{
				result = false;
			}
			else
			{
				result = templateRegistry.ValidateStereotype(stereotype, element);
			}
			return result;
		}

		private bool ValidateStereotype(string stereotype, EA.Element element = null)
		{
			TemplateElement templateElement;
			bool result;
			if (!this.TemplatesByStereotype.TryGetValue(stereotype, out templateElement))
			{
				result = true;
			}
			else if (element == null)
			{
				List<int> list = ElementQueries.GetElementIdsByStereotype(stereotype);
				if (list == null)
				{
					result = false;
				}
				else
				{
					foreach (int iElementId in list)
					{
						if (!this.ValidateElement(templateElement, stereotype, iElementId))
						{
							return false;
						}
					}
					result = true;
				}
			}
			else
			{
				if (element.Stereotype != stereotype)
				{
					result = false;
				}
				else
				{
					if (!this.ValidateElement(templateElement, stereotype, element.ElementID))
					{
						return false;
					}
					result = true;
				}
			}
			return result;
		}

		private bool ValidateElement(TemplateElement templateElement, string stereotype, int iElementId)
		{
			EA.Element element = null;
			bool result;
			try
			{
				element = RepositoryHolder.Connection.ElementRepository.GetElementByID(iElementId);
			}
			catch
			{
				result = true;
				return result;
			}
			if (element == null)
			{
				result = false;
			}
			else if (element.PackageID == this.TargetPackage.PackageID)
			{
				result = true;
			}
			else
			{
				result = templateElement.CopyTaggedValuesTo(element);
			}
			return result;
		}

		internal List<EA.Element> TemplateElements;

		internal Dictionary<string, TemplateElement> TemplatesByStereotype;

		internal const string SelectTemplatePackageIdSql = "Select [Value] as RRRESULTTT from usys_system where [Property] = 'TemplatePkg'";

		internal const string UpdateTemplatePackageIdSql = "UPDATE usys_system SET [Value]={0} where [Property] = 'TemplatePkg'";

		internal const string InsertTemplatePackageIdSql = "INSERT INTO usys_system ([Property], [Value]) Values ('TemplatePkg',{0})";

		internal static TemplateRegistry Instance;
	}

	internal class TaggedValueItem
	{
		internal TaggedValueItem(EA.TaggedValue aTV)
		{
			this.TaggedValue = aTV;
			this.TagName = this.TaggedValue.Name;
			this.IsMdgTagged = ElementPropertyWriter.IsMdgTaggedValue(this.TaggedValue);
		}

		internal EA.TaggedValue TaggedValue;

		internal string TagName;

		internal bool IsMdgTagged;
	}


	internal class ElementLinks
	{
		internal static string BuildRtfElementLink(EA.Element element)
		{
			string text = GuidFormatter.StripGuidBraces(element.ElementGUID);
			return "\\plain\\f2\\fs20\\lang1033\\hich\\f2\\dbch\\f2\\loch\\f2\\cf3\\fs20\\sscharaux20\\sshlink\\ul{\\field{\\*\\fldinst{HYPERLINK \"$element://\\{" + text + "\\}\"}}{\\fldrslt " + element.Name + "}}";
		}

		internal static string BuildElementLink(EA.Element element)
		{
			return ElementLinks.BuildElementLinkFromGuid(element.ElementGUID, element.Name);
		}

		internal static string BuildNotesElementLink(EA.Element element)
		{
			return ElementLinks.BuildElementLink(element);
		}

		internal static string BuildElementLinkFromGuid(string sEaGuid, string sText)
		{
			return ElementLinks.BuildHyperlink(ElementLinks.BuildElementUrl(sEaGuid), sText);
		}

		internal static string BuildElementUrl(string sEaGuid)
		{
			return "$element://" + sEaGuid;
		}

		internal static string BuildHomePageLink(string sWebSite, EA.Element element)
		{
			string result;
			if (element == null)
			{
				result = sWebSite;
			}
			else if (string.IsNullOrEmpty(sWebSite))
			{
				result = element.Name;
			}
			else
			{
				result = ElementLinks.BuildHomePageLinkFromGuid(sWebSite, element.ElementGUID, element.Name);
			}
			return result;
		}

		internal static string BuildHomePageLinkFromGuid(string sHomePageUrl, string sEaGuid, string sText)
		{
			return ElementLinks.BuildHyperlink(ElementLinks.BuildHomePageUrl(sHomePageUrl, sEaGuid), sText);
		}

		internal static string BuildHomePageUrl(string sHomePageUrl, string sEaGuid)
		{
			string text = GuidFormatter.StripGuidBraces(sEaGuid);
			return sHomePageUrl + "/?guid=" + text;
		}

		internal static string BuildHyperlink(string sUrl, string sText)
		{
			return "<a href=\"" + sUrl + "\"> " + sText + "</a>";
		}

		internal const string GuidQueryPrefix = "/?guid=";

		private const string RtfLinkPrefix = "\\plain\\f2\\fs20\\lang1033\\hich\\f2\\dbch\\f2\\loch\\f2\\cf3\\fs20\\sscharaux20\\sshlink\\ul";
	}


	internal class EaWindowLocator
	{
		internal static IWin32Window EaWindow
		{
			get
			{
				if (EaWindowLocator.eaWindow == null)
				{
					List<Process> list = new List<Process>(Process.GetProcesses());
					Process process = list.Find((Process pr) => pr.ProcessName == "EA");
					if (process == null)
					{
						EaWindowLocator.eaWindow = null;
					}
					else
					{
						EaWindowLocator.eaWindow = new WindowWrapper(process.MainWindowHandle);
					}
				}
				return EaWindowLocator.eaWindow;
			}
		}

		private static IWin32Window eaWindow;
	}


}
namespace App.DiagramMaintenance.SQL
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	internal class Queries
	{
		internal Queries()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager Resources
		{
			get
			{
				if (object.ReferenceEquals(Queries.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("Norvimex.EAWrappers.SQL.Queries", typeof(Queries).Assembly);
					Queries.resourceMan = resourceManager;
				}
				return Queries.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Queries.resourceCulture;
			}
			set
			{
				Queries.resourceCulture = value;
			}
		}

		internal static string PackageHierarchyIdsQuery
		{
			get
			{
				return Queries.Resources.GetString("SelectIdsOfPackagesInHierarchyIncludingSelf", Queries.resourceCulture);
			}
		}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}


}
namespace PortfolioDiagrams
{
	internal class PortfolioDiagram : PortfolioDiagramBuilder
	{
		internal PortfolioDiagram(ElementNode NorvimexElement, TopLevelPortfolioTemplate template, bool fbIncluded = true) : base(NorvimexElement, template)
		{
			if (fbIncluded && NorvimexElement.ChildNodes != null)
			{
				foreach (ElementNode fb in NorvimexElement.ChildNodes)
				{
					new ComponentBlockDiagram(NorvimexElement, fb, template);
				}
			}
		}
	}

	internal class ComponentBlockDiagram : PortfolioDiagramBuilder
	{
		internal ComponentBlockDiagram(ElementNode fa, ElementNode fb, TopLevelPortfolioTemplate template)
		{
			this.BuildDiagram(template.templateDiagram.Name.Substring(0, template.templateDiagram.Name.Length - 4) + "Block", template, fa, fb);
		}

		private void BuildDiagram(string diagramName, TopLevelPortfolioTemplate template, ElementNode fa, ElementNode fb)
		{
			ISet<string> existingAppInDiagram = new HashSet<string>();
			this.generatedDiagram = App.DiagramMaintenance.DiagramElementLoader.CreateDiagramFromTemplate(diagramName, fb.SourceElement, template.templateDiagram);
			DiagramObject diagramObject = this.AddDiagramObject(this.generatedDiagram, fa, template, 0, template.diagramObjects.GetTemplateObject(0, 0).Bounds.top, 0, false);
			if (diagramObject != null)
			{
				diagramObject.BackgroundColor = 14803425;
				diagramObject.FontColor = 8882055;
				diagramObject.BorderColor = 12632256;
				diagramObject.Update();
				int num = this.AddChildBlock(this.generatedDiagram, template, fb, 0, existingAppInDiagram);
				num = this.AddConnectedElements(this.generatedDiagram, template, fa, existingAppInDiagram, diagramObject.top, false, 1, 1, num);
				if (num < 0)
				{
					diagramObject.bottom = num - TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
					diagramObject.Update();
				}
			}
			this.AddDecorationDataObjects(template);
			fb.SourceElement.SetCompositeDiagram(this.generatedDiagram.DiagramGUID);
			fb.SourceElement.Update();
			App.DiagramMaintenance.DiagramElementLoader.FinalizeDiagram(this.generatedDiagram);
		}

		private int AddChildBlock(EA.Diagram diagram, TemplatePortfolioDiagramAbstract template, ElementNode fb, int lastObjBottom, ISet<string> existingAppInDiagram)
		{
			DiagramObject diagramObject = this.AddDiagramObject(diagram, fb, template, 1, (lastObjBottom == 0 ? template.diagramObjects.GetTemplateObject(1, 0).Bounds.top : lastObjBottom - TemplatePortfolioDiagramAbstract.diagramObjectInterspace), 0, false);
			int result;
			if (diagramObject != null)
			{
				int num = this.AddConnectedElements(diagram, template, fb, existingAppInDiagram, diagramObject.top, false, 2, 0, lastObjBottom);
				if (num < lastObjBottom)
				{
					diagramObject.bottom = num - TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
					diagramObject.Update();
				}
				result = diagramObject.bottom;
			}
			else
			{
				result = lastObjBottom;
			}
			return result;
		}
	}
}
