/*
 * Hosts the license list window. The constructor binds a ModelViewLicenseManager as the data
 * context and loads it. Each user action (the Add button, the Remove button or a file drop)
 * changes Versioning.FileStore and then calls Load again, so the bound list follows the store. The
 * drag-over handler decides whether a drop is offered at all by checking the extension of every
 * dragged file.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using Norvimex.LicenseManager.Properties;

namespace Norvimex.LicenseManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ModelViewLicenseManager mvLicenseManager;
        public ModelViewLicenseManager MvLicenseManager
        {
            get { return mvLicenseManager; }
            // Assigns only when the reference differs, and raises no change notification, so
            // bindings made through the DataContext are not told about a replacement.
            set { if (mvLicenseManager != value) mvLicenseManager = value; }
        }
        public MainWindow()
        {
            // The view model is set as DataContext before InitializeComponent, so bindings
            // declared in the XAML find it as they are built. Load runs last, once the window's
            // controls exist.
            MvLicenseManager = new ModelViewLicenseManager();
            DataContext = MvLicenseManager;
            InitializeComponent();
            MvLicenseManager.Load();
        }

        #region UI  Handlers

        private void BtnAdd(object sender, RoutedEventArgs e)
        {
            // The dialog returns null when cancelled, and the && short-circuits, so ImportFile is
            // not called then. The list is reloaded only when the import reports success.
            string sLicenseFile = Utilities.DialogService.BrowseForOpenFile(null);
            if (sLicenseFile != null && Versioning.FileStore.ImportFile(sLicenseFile))
                MvLicenseManager.Load();
        }

        private void BtnRemove(object sender, RoutedEventArgs e)
        {
            if (licenseList.SelectedItem != null)
            {
                // The selected item's string form is what the store receives as the file to
                // delete.
                Versioning.FileStore.DeleteStoredFile(licenseList.SelectedItem.ToString());
                MvLicenseManager.Load();
            }
        }

        #endregion UI handlers

        #region Drag and drop

        private void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string fullName in files)
                {
                    // Every dropped path is imported here without an extension check, since that
                    // check sits in Window_OnDragOver. Each import result is ignored, and one
                    // reload follows the loop.
                    Versioning.FileStore.ImportFile(fullName);
                }
                MvLicenseManager.Load();
            }
        }

        private void Window_OnDragOver(object sender, DragEventArgs e)
        {
            bool flowControl = true;
            //Check that every dropped file is a license file
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];

                foreach (var file in files)
                {
                    // Both sides are upper-cased, so ".LIC" and ".lic" compare equal. The first
                    // mismatch stops the scan.
                    if (Helpers.PathParts.GetExtension(file).ToUpperInvariant() != SettingNames.AppStrings.LicenseFileExtension.ToUpperInvariant())
                    {
                        flowControl = false;
                        break;
                    }
                }
            }
            else
            {
                flowControl = false;
            }

            //If any dropped file is not a license file then set drag drop effect type to none
            if (!flowControl)
            {
                // Effects and Handled are set only in the rejecting case. When every file matches,
                // the event keeps its default handling.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        #endregion Drag and drop
    }
}
