extern alias LicenseManager;
using System;
using System.IO;
using System.Linq;
using LicenseManager::Norvimex.LicenseManager;
using Xunit;

namespace Norvimex.Tests
{
    // The LicenseManager's jobs below its WPF window: the store, the import check, the removal and
    // the computer ID. The store is a temporary folder named by the override variable.
    public class LicenseManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and sees no
        /// other test's files.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "norvimex-licences-" + Guid.NewGuid().ToString("N"));

        public LicenseManagerTests()
        {
            Directory.CreateDirectory(store);
            // These are set before any test step runs, so every store call in these tests works in
            // this folder.
            System.Environment.SetEnvironmentVariable(LicenseManager::SettingNames.AppStrings.LicenseFolderVariable, store);
            LicenseManager::Versioning.FileStore.UseEnvironmentOverride = true;
        }

        /// <summary>
        /// The delete is recursive, so the "in" source folder of the import test goes too.
        /// </summary>
        public void Dispose() => Directory.Delete(store, true);

        // A file put straight into the store; its name ends in a digit, never a valid check digit.
        private string Place(string name)
        {
            Assert.False(LicenseManager::CheckDigits.CheckDigit.HasValidCheckDigit(name));
            string path = Path.Combine(store, name);
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void LoadListsTheFilesOfTheStore()
        {
            Place("first1.lic");
            Place("second2.lic");
            var model = new ModelViewLicenseManager();

            Assert.True(model.Load());
            // The names are sorted because the test does not rely on the order Load lists them in.
            Assert.Equal(new[] { "first1.lic", "second2.lic" }, model.MvLicenseCertificateNames.OrderBy(n => n));
        }

        [Fact]
        public void ImportRefusesAFileWithoutValidCheckDigitOrWithAnotherExtension()
        {
            string source = Directory.CreateDirectory(Path.Combine(store, "in")).FullName;
            File.WriteAllText(Path.Combine(source, "candidate1.lic"), "");
            File.WriteAllText(Path.Combine(source, "candidate1.txt"), "");

            Assert.False(LicenseManager::Versioning.FileStore.ImportFile(Path.Combine(source, "candidate1.lic")));
            Assert.False(LicenseManager::Versioning.FileStore.ImportFile(Path.Combine(source, "candidate1.txt")));
            // GetFiles looks only at the top level, so the two sources in "in" don't count. The
            // store itself gained nothing.
            Assert.Empty(Directory.GetFiles(store));
        }

        [Fact]
        public void DeleteStoredFileRemovesOne()
        {
            string kept = Place("kept1.lic");
            string removed = Place("removed1.lic");

            // DeleteStoredFile takes a name within the store, not a path.
            Assert.True(LicenseManager::Versioning.FileStore.DeleteStoredFile("removed1.lic"));
            Assert.False(File.Exists(removed));
            Assert.True(File.Exists(kept));
        }

        [Fact]
        public void ComputerIdIsTheSameOnTwoCalls()
        {
            string id = new ModelViewLicenseManager().MvComputerID;

            Assert.False(string.IsNullOrEmpty(id));
            // A second instance gives the same ID, so the ID does not depend on the instance.
            Assert.Equal(id, new ModelViewLicenseManager().MvComputerID);
        }
    }
}
