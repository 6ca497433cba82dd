using DiagramConversion;
using Utilities;

namespace Norvimex.ModelingLanguage
{
    /// <summary>
    /// Deletes the properties an element of the language carries more than once: lists them in
    /// ViewDuplicateTagsForm, then, once confirmed, keeps the first of each and deletes the others.
    /// </summary>
    internal static class DeleteDuplicateTagsForm
    {
        internal static bool ShowForm()
        {
            int iDuplicates = SqlHelper.SelectInt(SqlHelper.ReplaceWildcards(TagPropertyList.CountDuplicateTagsSql));
            if (iDuplicates == 0)
            {
                MessageHelper.ShowInfo("No duplicate properties found.");
                return false;
            }

            ViewDuplicateTagsForm.TryShowDuplicateTagsForm();
            if (!ConfirmationDialog.Confirm("Delete the " + iDuplicates + " duplicate properties listed?", "Delete Duplicate Properties"))
            {
                return false;
            }
            return TagPropertyList.RemoveDuplicateTags();
        }
    }
}
