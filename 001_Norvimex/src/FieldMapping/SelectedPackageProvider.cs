using EaIntegration;

namespace FieldMapping
{
    /// <summary>
    /// The package selected in the project browser, the context of an import.
    /// </summary>
    internal class SelectedPackageProvider
    {
        internal EA.Package GetSelectedPackage(bool bShowErrorIfNoneSelected)
        {
            EA.Package package = SelectionHelper.SelectedPackage;
            if (package == null && bShowErrorIfNoneSelected)
            {
                Utilities.MessageHelper.ShowError("Please select a package", false);
            }
            return package;
        }
    }
}
