using SAF_T.Common.Helpers;
using SAF_T.UI.ViewModels;
using System.Windows;

namespace SAF_T.UI
{
    /// <summary>
    /// Starts the program: one MainWindow with a new MainWindowVM as its DataContext.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The checks read ComputerID, and ComputerIDPrefixed is read once when the window binds.
            new MainWindow { DataContext = new MainWindowVM { ComputerID = ComputerHelper.GetComputerID() } }.Show();
        }
    }
}
