using System.Windows;

namespace LicenseManager
{
    public partial class App : Application
    {
    }
}
