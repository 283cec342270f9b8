using System.Activities;
using System.Collections.Generic;
using System.Linq;
using AktualizatorWspolne.Kontekst;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Czynność służy do pobrania listy adresów w ramach KW, dla których zainstalowana jest zadana ścieżka w kontekscie usługi agenta
    /// </summary>
    public sealed class UtworzListeAdresowKwDlaKomponentu : CodeActivity
    {
        public InArgument<string> NazwaKomponentu { get; set; }

        public InArgument<string> NazwaSystemu { get; set; }

        /// <summary>
        /// Lista identycznych komponentów zainstalowanych w ramach komputera
        /// </summary>
        public OutArgument<List<int>> ListaAdresowKw { get; set; }

        public InArgument<KontekstAktualizatora> Kontekst { get; set; }

        /// <summary>
        /// Returns every KW address on which the named component is installed, possibly several for
        /// identical components, or an empty list if none.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            var nazwaSys        = context.GetValue(NazwaSystemu);
            var nazwaKomponentu = context.GetValue(this.NazwaKomponentu);
            // The indexer lookup needs nazwaSys to be a key in Systemy; name comparison is exact
            // and case-sensitive.
            var lista = context.GetValue(Kontekst).Systemy[nazwaSys].AdresyKwKomponentow.Where(aKwK => aKwK.Key == nazwaKomponentu).Select(aKwK => aKwK.Value).ToList();
            context.SetValue(ListaAdresowKw, lista);
        }
    }
}
