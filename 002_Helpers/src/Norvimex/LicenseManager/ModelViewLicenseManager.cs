/*
 * Supplies the license file names, the computer key and the version text for data binding. Load
 * refills the name list from Versioning.FileStore, keeping only each file's name.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Norvimex.LicenseManager
{
    public class ModelViewLicenseManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Get-only, so the bound collection instance never changes; Load clears and refills it in
        /// place.
        /// </summary>
        public ObservableCollection<string> MvLicenseCertificateNames { get; } = new ObservableCollection<string>();

        public string MvComputerID => Activation.ActivationInfo.Instance.GeneratedKey;
        public string MvVersion
        {
            get
            {
                // A new SemanticVersion is built on every read of the property.
                Versioning.SemanticVersion lm = new Versioning.SemanticVersion();
                return "Norvimex License Manager - " + lm.DisplayText;
            }
        }

        public bool Load()
        {
            try
            {
                MvLicenseCertificateNames.Clear();
                foreach (string licFile in Versioning.FileStore.Files)
                    MvLicenseCertificateNames.Add(Path.GetFileName(licFile));
            }
            catch (Exception)
            {
                // The list was already cleared, so on failure it may be empty or only partly
                // filled, and no PropertyChanged is raised.
                return false;
            }

            // Called with no argument, so CallerMemberName supplies "Load" as the property name in
            // the event.
            OnPropertyChanged();

            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

}
