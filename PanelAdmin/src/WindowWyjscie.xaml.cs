using System.Windows;

namespace PanelAdmin
{
    public enum WynikWyjscie { Zamknij, Mimimalizuj, AnulujWyjscie }

    /// <summary>
    /// Asks whether to close the panel, minimise it or stay; closing the window cancels the exit.
    /// </summary>
    public partial class WindowWyjscie : Window
    {
        public WindowWyjscie()
        {
            InitializeComponent();
        }

        public WynikWyjscie Wynik { get; private set; } = WynikWyjscie.AnulujWyjscie;

        public bool PokazPrzyciskMinimalizuj
        {
            get => PrzyciskMinimalizuj.Visibility == Visibility.Visible;
            set => PrzyciskMinimalizuj.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Przycisk_Click(object sender, RoutedEventArgs e)
        {
            Wynik = (WynikWyjscie)((FrameworkElement)sender).Tag;
            Close();
        }
    }
}
