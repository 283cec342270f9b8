/*
 * Builds the version image of one named system from the schemas, using the version recorded for
 * that system in the updater context. When the system has no component addresses yet, each schema
 * component is mapped to the context's KwId. Only in that case is the context written back; the
 * image is always returned.
 */
using System.Activities;
using System.Activities.Expressions;

using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji;

using AktualizatorWspolne.Kontekst;
using System.ServiceModel;

namespace WorkflowAktualizatora
{
    public sealed class ZbudujWersjeSystemu : CodeActivity
    {
        public InArgument<string> NazwaSystemu { get; set; }

        public InOutArgument<KontekstAktualizatora> KontekstAktualizatora { get; set; }

        public InArgument<SchematyWersji> SchematyWersji { get; set; }

        public OutArgument<ObrazWersjiSystemu> ObrazWersjiSystemu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var nazwaSystemu = context.GetValue(NazwaSystemu);
            var kontekstAktualizatora = context.GetValue(KontekstAktualizatora);
            var schematyWersji = context.GetValue(SchematyWersji);

            var obrazWersjiSystemu = new ObrazWersjiSystemu(nazwaSystemu);
            var fabrykaObrazuWersjiSystemu = new FabrykaObrazuWersjiSystemu(schematyWersji);
            var obrazSystemu = fabrykaObrazuWersjiSystemu.PobierzStruktureWersji(
                kontekstAktualizatora.Systemy[nazwaSystemu].Wersja.ToString());

            // Addresses are filled in only when the collection is empty, so existing mappings are
            // never overwritten or merged.
            if (kontekstAktualizatora.Systemy[nazwaSystemu].AdresyKwKomponentow.Count == 0)
            {
                foreach (var komponent in schematyWersji.Komponenty)
                {
                    kontekstAktualizatora.Systemy[nazwaSystemu].AdresyKwKomponentow
                        .Add(komponent.Nazwa, kontekstAktualizatora.KwId);
                }
                // The context is set back only when it was changed, so the workflow receives the
                // filled addresses.
                context.SetValue(KontekstAktualizatora, kontekstAktualizatora);
            }

            context.SetValue(ObrazWersjiSystemu, obrazSystemu);
        }
    }
}
