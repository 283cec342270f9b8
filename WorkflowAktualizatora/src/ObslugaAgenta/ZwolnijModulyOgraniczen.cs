/*
 * Workflow activity with no arguments that calls AgentAktualizatora.ManagerModulow.ZwolnijModul
 * once per execution.
 */
using AktualizatorWspolne.Kontekst;
using System.Activities;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class ZwolnijModulyOgraniczen: CodeActivity
    {
        protected override void Execute(CodeActivityContext context)
        {
            AgentAktualizatora.ManagerModulow.ZwolnijModul();
        }
    }

}
