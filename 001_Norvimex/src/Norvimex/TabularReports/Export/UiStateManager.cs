using System.Windows.Forms;

namespace Norvimex.TabularReports.Export
{
    /// <summary>
    /// The state of the user interface while a report is written. Restoring it puts the normal
    /// cursor back after the wait cursor set around the report generation.
    /// </summary>
    class UiStateManager
    {
        internal static readonly UiStateManager Current = new UiStateManager();

        internal void RestoreState()
        {
            Cursor.Current = Cursors.Default;
        }
    }
}
