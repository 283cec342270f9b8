using System.Activities.Presentation;

namespace WorkflowAktualizatora.Widoki
{
    /// <summary>
    /// Designer of PobierzPlik: one label and expression row per argument.
    /// </summary>
    public partial class PobierzPlikDesigner : ActivityDesigner
    {
        public PobierzPlikDesigner()
        {
            InitializeComponent();
        }
    }
}
