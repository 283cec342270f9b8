using System.Windows;

namespace PanelAdmin
{
    public enum WynikZapis { Zapisz, NieZapisuj, WrocDoKonfig }

    /// <summary>
    /// Asks what to do with unsaved configuration; closing the window means going back to it.
    /// </summary>
    public partial class WindowZapis : Window
    {
        public WindowZapis()
        {
            InitializeComponent();
        }

        public WynikZapis Wynik { get; private set; } = WynikZapis.WrocDoKonfig;

        public bool WlaczPrzyciskZapisz
        {
            get => PrzyciskZapisz.IsEnabled;
            set => PrzyciskZapisz.IsEnabled = value;
        }

        private void Przycisk_Click(object sender, RoutedEventArgs e)
        {
            Wynik = (WynikZapis)((FrameworkElement)sender).Tag;
            Close();
        }
    }
}
