/*
 * Workflow code activity that, when run, reads its single string argument from the activity
 * context into a local variable.
 */
using System.Activities;

namespace WorkflowAktualizatora.KopiaZapasowa
{
    public sealed class PrzywrocKopieZapasowaInstalacji : CodeActivity
    {
        public InArgument<string> Text { get; set; }
        protected override void Execute(CodeActivityContext context)
        {
            string text = context.GetValue(Text);
        }
    }
}
