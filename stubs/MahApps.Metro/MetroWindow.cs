// Stand-in for MahApps.Metro's MetroWindow (MahApps.Metro is not served here): a plain Window.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
