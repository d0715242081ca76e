using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;

using LanviTia.RecordBoardWpf.Views;

using Prism.Mvvm;

namespace LanviTia.RecordBoardWpf.ViewModels;

public class MainWindowViewModel : BindableBase
{
    private bool _allowClose;
    private MainWindow? _window;

    public MainWindowViewModel()
    {
        CloseCommand = new RelayCommand<CancelEventArgs>(ConfirmClose);
    }

    /// <summary>
    /// When set, the window closes without asking.
    /// </summary>
    public bool AllowClose
    {
        get => _allowClose;
        set => SetProperty(ref _allowClose, value);
    }

    /// <summary>
    /// Given the window's closing event args; cancels the close unless the user confirms it.
    /// </summary>
    public ICommand CloseCommand { get; }

    /// <summary>
    /// Keeps the window: the owner of the dialogs and what is closed for an update.
    /// </summary>
    public void Loaded(MainWindow window) => _window = window;

    /// <summary>
    /// Downloads the installer into the temp folder, starts it and closes the program so the
    /// installer can replace it. A failed download is shown and the program stays open.
    /// </summary>
    public async Task DownloadUpdateAsync(string url)
    {
        try
        {
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
            using (var client = new HttpClient())
            {
                await File.WriteAllBytesAsync(fileName, await client.GetByteArrayAsync(url));
            }

            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBox.Show(_window!, $"The update could not be downloaded: {ex.Message}", "Update",
                MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        AllowClose = true;
        _window?.Close();
    }

    private void ConfirmClose(CancelEventArgs? e)
    {
        e!.Cancel = MessageBox.Show(_window!, "Close the record board generator?", "Close",
            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No;
    }
}
