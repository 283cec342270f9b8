/*
 * WPF window that shows one message; KomunikatDoWyswietlenia reads and sets the text directly on
 * TextBlockKomunikat.
 */
using System.Windows;

namespace PanelAdmin
{
    public partial class WindowMsgBox : Window
    {
        public WindowMsgBox()
        {
            InitializeComponent();
        }

        public string KomunikatDoWyswietlenia
        {
            get => TextBlockKomunikat.Text;
            set => TextBlockKomunikat.Text = value;
        }
    }
}
