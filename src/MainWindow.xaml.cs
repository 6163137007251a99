/*
 * Main window that loads its XAML and exposes one MainViewModel, created along with the window.
 */
using Microsoft.UI.Xaml;

namespace DataHunter
{
    public sealed partial class MainWindow : Window
    {
        public MainViewModel ViewModel { get; } = new MainViewModel();

        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
