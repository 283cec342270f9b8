/*
 * Workflow activity that reads an event type, a numeric id, a message and a description from its
 * arguments and adds them as one entry to the log returned by ManagerDziennika.PobierzDziennik.
 */
using AktualizatorWspolne.Dziennik;
using System.Activities;

namespace WorkflowAktualizatora.Dziennik
{
    public sealed class DodajWpisDziennika : CodeActivity
    {
        public InArgument<int> ID { get; set; }
        public InArgument<AktualizatorWspolne.Dziennik.ETypZdarzenia> TypZdarzenia { get; set; }
        public InArgument<string> Komunikat { get; set; }
        public InArgument<string> Opis { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            int id = context.GetValue(this.ID);
            AktualizatorWspolne.Dziennik.ETypZdarzenia typZdarzenia = context.GetValue(this.TypZdarzenia);
            string komunikat = context.GetValue(this.Komunikat);
            string opis = context.GetValue(this.Opis);

            // Dodaj takes the event type first and the id second, which is not the order in which
            // the properties are declared.
            AktualizatorWspolne.Dziennik.ManagerDziennika.PobierzDziennik().Dodaj(typZdarzenia, id, komunikat, opis);
        }
    }
}
