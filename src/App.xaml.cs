using System.Windows;

namespace CreateSite
{
    public partial class App : Application
    {
    }
}
