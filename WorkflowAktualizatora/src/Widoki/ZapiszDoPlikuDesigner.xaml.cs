using System.Activities.Presentation;

namespace WorkflowAktualizatora.Widoki
{
    /// <summary>
    /// Designer of ZapiszDoPliku: one label and expression row per argument.
    /// </summary>
    public partial class ZapiszDoPlikuDesigner : ActivityDesigner
    {
        public ZapiszDoPlikuDesigner()
        {
            InitializeComponent();
        }
    }
}
