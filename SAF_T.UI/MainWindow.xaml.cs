using SAF_T.Common;
using SAF_T.Common.Helpers;
using SAF_T.DataModel.ViewModels;
using SAF_T.SagaProvider;
using SAF_T.TIP;
using SAF_T.UI.ViewModels;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

namespace SAF_T.UI
{
    /// <summary>
    /// The main window: the fields bind to MainWindowVM; each button runs its check, then its job
    /// off the UI thread, and lists the messages with their icons.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += async (sender, e) => await CheckLicence();
        }

        private MainWindowVM VM => (MainWindowVM)DataContext;

        private async Task CheckLicence()
        {
            var configuration = new Configuration();
            var response = await HttpHelper.IsComputerAuthorised(VM.ComputerID, configuration);
            // Without a call to the server the response has no date; HttpHelper keeps the last
            // one it received under ConfigKeys.ExpiryDate, in ticks.
            VM.ExpiryDate = response.ExpiryDate ??
                (long.TryParse(configuration.GetConfigurationKey(ConfigKeys.ExpiryDate), out long ticks) ? new DateTime(ticks) : (DateTime?)null);
            if (!response.IsAuthorised)
            {
                VM.AddStatusMessage(response.Message, ErrorType.Error);
                ShowMessages();
            }
        }

        private async void Generate_Click(object sender, RoutedEventArgs e)
        {
            await Run(VM.ValidateUserInputData(), () =>
            {
                var result = SDK.SDK.CreateXML(VM, UpdateProgress);
                if (result == -7)
                {
                    VM.AddStatusMessage("Calculatorul nu este autorizat! Fisierul XML nu a fost generat.", ErrorType.Error);
                }
            });
        }

        private async void ImportSaga_Click(object sender, RoutedEventArgs e)
        {
            await Run(VM.ValidateSagaInputData(), () => new SagaImporter().ImportData(VM, UpdateProgress));
        }

        private async void ImportTip_Click(object sender, RoutedEventArgs e)
        {
            await Run(VM.ValidateTipInputData(), () => new TipImporter().ImportData(VM, UpdateProgress));
        }

        /// <summary>
        /// Shows the check's message and stops, or runs the job with the progress section shown
        /// and then lists the messages of this run.
        /// </summary>
        private async Task Run(string validationMessage, Action job)
        {
            if (validationMessage != null)
            {
                MessageBox.Show(this, validationMessage, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            VM.AllErrors.Clear();
            VM.IsNotProcessingData = false;
            var stopwatch = Stopwatch.StartNew();
            try
            {
                await Task.Run(job);
            }
            catch (Exception ex)
            {
                VM.AddErrorMessage(ex);
            }
            VM.TimeSpent = $"Durata: {stopwatch.Elapsed:hh\\:mm\\:ss}";
            VM.IsNotProcessingData = true;
            ShowMessages();
        }

        private int UpdateProgress(string message, int progress)
        {
            VM.ProgressStatus = message;
            VM.ProgressBarValue = progress;
            return 0;
        }

        private void ShowMessages()
        {
            var messages = VM.GetSortedErrorsByPriority();
            foreach (var message in messages)
            {
                message.Image = VM.GetErrorImageIcon(message.ErrorType);
            }
            Messages.ItemsSource = messages;
        }
    }
}
