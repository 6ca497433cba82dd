using Norvimex.ModelingLanguage.ChangeType;

namespace TypeChanging
{
    /// <summary>
    /// Entry of the Change Type menu command: opens the dialog that fits the item in context, a
    /// connector, a diagram, or otherwise the selected elements.
    /// </summary>
    internal class ChangeTypeCommand
    {
        internal static bool OpenDialogForSelection()
        {
            if (EaIntegration.SelectionHelper.SelectedConnector != null)
            {
                return ChangeConnectorTypeForm.ShowIfNotOpen();
            }
            if (EaIntegration.SelectionHelper.SelectedDiagram != null)
            {
                return ChangeDiagramTypeForm.ShowSingleInstance();
            }
            return ChangeElementTypeForm.OpenFormIfNotOpen();
        }
    }
}
