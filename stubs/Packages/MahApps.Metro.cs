// Stand-in for the MahApps.Metro package, which no registry here serves: the window class that the
// program's .xaml files use and the progress dialog that MainWindow shows while it loads.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows the title and message with a progress bar in a window of its own above the owner,
        /// until the controller's CloseAsync.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message)
        {
            var progressBar = new ProgressBar { Height = 20, Margin = new Thickness(0, 10, 0, 0) };
            var panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = title, FontSize = 18 });
            panel.Children.Add(new TextBlock { Text = message });
            panel.Children.Add(progressBar);
            var dialog = new Window
            {
                Owner = window,
                Title = title,
                Content = panel,
                Width = 400,
                SizeToContent = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            dialog.Show();
            return Task.FromResult(new ProgressDialogController(dialog, progressBar));
        }
    }

    public class ProgressDialogController
    {
        private readonly Window _dialog;
        private readonly ProgressBar _progressBar;

        internal ProgressDialogController(Window dialog, ProgressBar progressBar)
        {
            _dialog = dialog;
            _progressBar = progressBar;
        }

        public void SetIndeterminate()
        {
            _progressBar.Dispatcher.Invoke(() => _progressBar.IsIndeterminate = true);
        }

        public Task CloseAsync()
        {
            return _dialog.Dispatcher.InvokeAsync(_dialog.Close).Task;
        }
    }
}
