/*
 * Code-behind for a workflow activity designer. Its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Activities.Presentation;
using System.Activities.Presentation.View;
using WorkflowAktualizatora.KopiaZapasowa;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WorkflowAktualizatora.Widoki
{
    public partial class DodajWpisDesigner : ActivityDesigner
    {
        public DodajWpisDesigner()
        {
            InitializeComponent();
        }
    }
}
