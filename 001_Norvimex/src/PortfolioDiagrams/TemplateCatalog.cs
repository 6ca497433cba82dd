using System;
using System.Collections.Generic;
using Norvimex.DiagramGeneration;

namespace PortfolioDiagrams
{
    /// <summary>
    /// The application portfolio diagram templates: one per known subpackage of the diagram
    /// generation templates package.
    /// </summary>
    internal class TemplateCatalog : List<TemplatePortfolioDiagramAbstract>, Norvimex.Environment.ISingletonCleanup
    {
        private static TemplateCatalog instance = null;
        private bool templatesLoaded = false;

        internal TemplateCatalog()
        {
            // Registered so that Cleanup can reset the singleton.
            Configuration.SingletonRegistry.Register(GetType().Name, this);
        }

        public void Cleanup()
        {
            instance = null;
        }

        internal static TemplateCatalog Instance
        {
            get { return instance ?? (instance = new TemplateCatalog()); }
        }

        /// <summary>
        /// Loads the templates once; marked as loaded even after a failure, so later calls return
        /// true without retrying.
        /// </summary>
        internal bool LoadTemplates()
        {
            if (templatesLoaded)
            {
                return true;
            }
            bool ret = false;
            EA.Package templatesPackage = App.DiagramMaintenance.PackageLocator.FindPackageByStereotype(Norvimex.Utilities.LanguageConstants.DiagramGenerationTemplatesContainer, out _, false, true);
            if (templatesPackage != null)
            {
                try
                {
                    foreach (EA.Package package in templatesPackage.Packages)
                    {
                        TemplatePortfolioDiagramAbstract template = null;
                        switch (package.Name)
                        {
                            case "Applications Supporting Functional Domain":
                                template = new DefaultPortfolioTemplate(package.PackageGUID);
                                template.templateType = "FAL_FD";
                                break;
                            case "Applications Supporting Functional Area":
                                template = new TopLevelPortfolioTemplate(package.PackageGUID);
                                template.templateType = "FAL_FAorFB";
                                break;
                            case "Applications Owned By Organization":
                                // The organization template reuses the functional-area layout and
                                // differs only by its type.
                                template = new TopLevelPortfolioTemplate(package.PackageGUID);
                                template.templateType = "APP_OBO";
                                break;
                        }
                        if (template != null)
                        {
                            Add(template);
                        }
                        // Any subpackage, even an unrecognised one, counts as a successful load.
                        ret = true;
                    }
                }
                catch (Exception)
                {
                    ret = false;
                }
            }
            if (!ret)
            {
                Utilities.MessageHelper.ShowError("Could not load diagram templates.", false);
            }
            templatesLoaded = true;
            return ret;
        }
    }
}
