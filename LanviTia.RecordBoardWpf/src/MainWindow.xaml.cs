/*
 * Code-behind for the main window that hands load, hyperlink and closing events to a
 * MainWindowViewModel when one is the DataContext; without one, these events do nothing here.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;

using LanviTia.RecordBoardWpf.ViewModels;

using FreshGuidance;

using MahApps.Metro.Controls;

namespace LanviTia.RecordBoardWpf.Views;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            Closing += OnWindowClosing;

            Loaded += OnLoaded;
        }

        #region Events

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainWindowViewModel viewModel)
            {
                viewModel.Loaded(this);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (DataContext is MainWindowViewModel viewModel)
            {
                // The returned task is discarded, so the handler returns at once while the
                // download runs on.
                _ = viewModel.DownloadUpdateAsync(e.Uri.AbsoluteUri);
            }

            // Set even when no view model is present, so the routed event goes no further.
            e.Handled = true;
        }

        private void OnWindowClosing(object? sender, CancelEventArgs e)
        {
            if (DataContext is MainWindowViewModel viewModel)
            {
                // Closing goes ahead when AllowClose is already set; otherwise the command gets
                // the CancelEventArgs, whose Cancel flag decides whether this close happens.
                if (viewModel.AllowClose)
                {
                    return;
                }

                viewModel.CloseCommand.Execute(e);
            }
        }

        /// <summary>
        /// Shows the GuideMask held as Wrapper's content.
        /// </summary>
        private void LaunchTutorial(object sender, RoutedEventArgs e)
        {
            (Wrapper.Content as GuideMask)!.Show();
        }

        #endregion
    }
