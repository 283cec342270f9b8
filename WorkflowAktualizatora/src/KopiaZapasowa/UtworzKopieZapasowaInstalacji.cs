/*
 * Backs up one installed component as a workflow step. It reads the install directory, backup
 * root, system name, component name and current system version image from its arguments, builds a
 * backup folder from them, picks the matching component entry out of the version image, and passes
 * everything to an Agent, which does the copy. The private fields only carry argument values
 * between the lines of Execute.
 */
using System.Activities;
using AgentLokalny;
using System.Linq;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using System.IO;

namespace WorkflowAktualizatora.KopiaZapasowa
{
    public sealed class UtworzKopieZapasowaInstalacji : CodeActivity
    {
        private string fKatalogInstalacji;
        private string fKatalogZapasowy;
        private string fNazwaSystemu;
        private string fWersjaSystemu;
        private string fNazwaKomponentu;

        public InArgument<string> KatalogInstalacji { get; set; }
        public InArgument<string> KatalogZapasowy { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<string> NazwaKomponentu { get; set; }
        public InArgument<ObrazWersjiSystemu> AktualnaWersja { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            fKatalogInstalacji = context.GetValue(KatalogInstalacji);
            string katalogZapasowy = context.GetValue(KatalogZapasowy);
            fNazwaSystemu = context.GetValue(NazwaSystemu);
            fNazwaKomponentu = context.GetValue(NazwaKomponentu);
            ObrazWersjiSystemu wersjaSystemu = context.GetValue(AktualnaWersja);
            // A null AktualnaWersja argument makes this line throw a NullReferenceException before
            // any backup work starts.
            fWersjaSystemu = wersjaSystemu.Wersja.ToString();
            // For example, if the root is D:\Kopie, the version prints as 2.1 and the component is
            // Serwer, the target becomes D:\Kopie\2.1\Serwer.
            fKatalogZapasowy = Path.Combine(katalogZapasowy,fWersjaSystemu ,fNazwaKomponentu);
            // Name matching is exact and case-sensitive; when nothing matches, komponent is null
            // and is still passed to the agent.
            ObrazKomponentu komponent = wersjaSystemu.Komponenty.FirstOrDefault(k => k.Nazwa.Equals(fNazwaKomponentu));
            Agent agent = new Agent() { KatalogInstalacji = this.fKatalogInstalacji, NazwaSystemu = fNazwaSystemu, NazwaKomponentu = fNazwaKomponentu };
            agent.UtworzKopieZapasowaWersji(komponent, fKatalogZapasowy, fWersjaSystemu);
        }
    }
}
