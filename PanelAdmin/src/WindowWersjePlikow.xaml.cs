/*
 * WPF window that lists assembly versions in a DataGrid. InformacjeOWersji reads and sets the
 * grid's ItemsSource, so later changes to the assigned ObservableCollection show up in the grid.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Wspolny.Komunikaty;

namespace PanelAdmin
{
    public partial class WindowWersjePlikow : Window
    {
        public WindowWersjePlikow()
        {
            InitializeComponent();
        }

        public ObservableCollection<DaneWersjiAssembly> InformacjeOWersji
        {
            get => (ObservableCollection<DaneWersjiAssembly>)DataGridWersje.ItemsSource;
            set => DataGridWersje.ItemsSource = value;
        }
    }
}
