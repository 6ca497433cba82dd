/*
 * A small non-modal window whose Show and Hide buttons set whether generated connectors are hidden
 * in the current diagram and then refresh the environment. TryShowForm keeps it to one open
 * instance.
 */
using System;
using System.Windows.Forms;

using Norvimex.ImplicitConnection;
using Utilities;
using App.DiagramMaintenance;

namespace Norvimex.ImplicitData
{
    public partial class FrameShowHideImplicitConnectors : Form
    {
        private bool EventHandlingEnabled = true;

        public FrameShowHideImplicitConnectors()
        {
            InitializeComponent();
        }

        static internal bool TryShowForm()
        {
            bool bOpenForm = false;

            // Open forms are looked up by name, and the designer sets Name to the type name. An
            // open instance makes this return false without bringing that instance forward.
            if (System.Windows.Forms.Application.OpenForms[typeof(FrameShowHideImplicitConnectors).Name] == null)
            {
                var dlgShowHideConnectors = new FrameShowHideImplicitConnectors();
                dlgShowHideConnectors.Show();

                bOpenForm = true;
            }

            return bOpenForm;
        }

        private void SetEventHandlingEnabled(bool bEnabled)
        {
            EventHandlingEnabled = bEnabled;
        }

        private void btnShow_Click(object sender, EventArgs e)
        {
            ToggleConnectorDisplay(false);
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            ToggleConnectorDisplay(true);
        }

        private void ToggleConnectorDisplay(bool bHide)
        {
            // Ignores a click that arrives while an earlier toggle is still running.
            if (!EventHandlingEnabled)
            {
                return;
            }

            SetEventHandlingEnabled(false);

            // MessageHelper's event handling is switched on before the update and off again after
            // the refresh, so the refresh runs inside that bracket.
            MessageHelper.ToggleEventHandling(true);

            ImplicitConnectionType.SetGeneratedConnectorsHiddenInCurrentDiagram(bHide);
            DiagramElementLoader.RefreshEnvironment();

            SetEventHandlingEnabled(true);

            MessageHelper.ToggleEventHandling(false);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
