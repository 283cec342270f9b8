/*
 * Builds the plan of files a named system must download to reach its newest version, then leaves
 * out files that are already downloaded and match. It first reads the workflow inputs and groups
 * the context's component addresses by component name. A factory then produces the download plan
 * and the target system image from those addresses, the version schemas and the list of servers.
 * Each planned file is checked against the installation data and against the downloaded copy on
 * disk. A copy of the plan is saved as the full plan before the matched files are removed from the
 * plan that is output.
 */
using DaneInstalacji.Encje;
using DaneInstalacji.Model;

using System;
using System.Activities;
using System.IO;
using System.Linq;

using AktualizatorWspolne;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.ProcesInstalacji;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.SumyKontrolne;

namespace WorkflowAktualizatora
{
    using AktualizatorWspolne.Kontekst;
    using System.Collections.Generic;

    /// <summary>
    /// Czynność pobierająca listę plików, które należy pobrać z centrum dystrybucji na podstawie informacji o aktualnej wersji systemu (w assembly agenta)
    /// </summary>
    public sealed class PobierzAkcjeSciaganiaPlikow : CodeActivity
    {
        /// <summary>
        /// Schematy wersji systemu, używane do sprawdzania dostępnych wersji i weryfikacji wersji poszczególnych komponentów używanych w systemie
        /// </summary>
        public InArgument<SchematyWersji> SchematyWersji { get; set; }

        /// <summary>
        /// Struktura wersji aktualnej, zarówno składowe, jak i poszczególne pliki
        /// </summary>
        public InArgument<ObrazWersjiSystemu> AktualnaWersjaSystemu { get; set; }

        /// <summary>
        /// Plan działania koniecznych akcji instalacji poszczególnych komponentów na danym węźle systemu
        /// </summary>
        public InArgument<PlanInstalacjiSystemu> PlanDzialania { get; set; }

        public InArgument<string> NazwaSystemu { get; set; }

        public InArgument<KontekstAktualizatora> KontekstAktualizatora { get; set; }

        /// <summary>
        /// Plan pobierania plików dla poszczególnych agentów. Tworzoony za pomocą Fabryki akcji pobierania plików
        /// </summary>
        public OutArgument<PlanPobieraniaPlikow> PlanPobierania { get; set; }

        public OutArgument<PlanPobieraniaPlikow> PelnyPlanPobierania { get; set; }

        public InArgument<DaneInstalcjiKontekstNowy> DaneInstalacji { get; set; }

        public OutArgument<ObrazWersjiSystemu> DocelowaWersjaSystemu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var schematyWersji = context.GetValue(SchematyWersji);
            var aktualnaWersjaSystemu = context.GetValue(AktualnaWersjaSystemu);
            var planDzialania = context.GetValue(PlanDzialania);
            var nazwaSystemu = context.GetValue(NazwaSystemu);
            
            var ctxAkt = context.GetValue(KontekstAktualizatora);

            var info = ctxAkt.Systemy[nazwaSystemu];

            var daneInstalacji = context.GetValue(DaneInstalacji);
            


            // Groups the system's component-to-address pairs by component, so a component
            // installed at several addresses gets all of them. For example, the pairs A→1, A→3 and
            // B→2 give A: [1, 3] and B: [2].
            var rozkladKomponentow = new SchematInstalacjiSystemu(nazwaSystemu);

            foreach (var pair in info.AdresyKwKomponentow)
            {
                if (rozkladKomponentow.RozkladKomponentow.ContainsKey(pair.Key))
                {
                    rozkladKomponentow.RozkladKomponentow[pair.Key].Add(pair.Value);

                }
                else
                {
                    rozkladKomponentow.RozkladKomponentow[pair.Key] = new System.Collections.Generic.List<int> { pair.Value };
                }
            }


            // The server list is the additional servers joined with the main server. Union drops
            // duplicates, so the main server appears only once even if it is also listed among the
            // additional servers.
            var fabrykaAkcjiPobieraniaPlikow = new FabrykaAkcjPobieraniaPlikow(schematyWersji,
                                                                                rozkladKomponentow,
                                                                                ctxAkt.SerweryDodatkowe.Union(new List<string> { ctxAkt.GlownySerwer }).ToList());
            // Asks for the newest version, whatever version the action plan names.
            var akcje = fabrykaAkcjiPobieraniaPlikow.PobierzAkcjeSciaganiaPlikow(aktualnaWersjaSystemu, planDzialania, ETrybPobieraniaPlikow.NajnowszaWersja);

            // The target image comes from the same factory object, read after the download actions
            // have been computed.
            var docelowaWersja = fabrykaAkcjiPobieraniaPlikow
                                .PobierzZmienionyObrazSystemu();

            
            List<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik> plikiDoUsuniecia = new List<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik>();

            foreach (var item in akcje.PlikiZMaszynami.Keys)
            {
                // A planned file is a candidate for skipping only if the installation data holds a
                // version record with the same file name and internal version.
                if (daneInstalacji.WersjePlikow.Include("Plik").Where(wp => wp.Plik.Nazwa == item.Nazwa).ToList()
                        .Any(wp => wp.Wersja.Wewnetrzna == item.Wersja))
                {
                    var plik = daneInstalacji.WersjePlikow.Where(wpw => wpw.Plik.Nazwa.Equals(item.Nazwa)).ToList()
                                             .Where(wp => wp.Wersja.Wewnetrzna.Equals(item.Wersja)).FirstOrDefault();


                    // The local copy is looked up in the download directory, which sits under the
                    // working and temporary directories and is named by the record's file GUID.
                    var sciezka = Path.Combine(ctxAkt.KatalogRoboczy, ctxAkt.KatalogTymczasowy, ctxAkt.KatalogPobierania, plik.GuidPliku.ToString());
                    var wartoscSumyKontrolnej = schematyWersji.PobierzInfoRepozytoriumPliku(item.Nazwa, item.Wersja.ToString());
                    var suma = SumaKontrolna.Domyslna().PoliczZPliku(sciezka);

                    wartoscSumyKontrolnej = schematyWersji.PobierzInfoRepozytoriumPliku(item.Nazwa, item.Wersja.ToString());

                    // The file is dropped from the plan only when the checksum of the local file
                    // equals the repository checksum for that name and version. Any other checksum
                    // keeps it in the plan.
                    if ((wartoscSumyKontrolnej as UslugaAktualizacji.InfoRepozytoriumPliku).SumaKontrolna == suma)
                    {
                        plikiDoUsuniecia.Add(item);
                    }
                }
            }                

            // The copy is made before any removal, so the full plan keeps every file while the
            // plan output later holds only the files without a matching local copy.
            var kopiaAkcjePobierania = akcje.Clone() as PlanPobieraniaPlikow;
            context.SetValue(PelnyPlanPobierania, kopiaAkcjePobierania);
            // Removal runs after the loop over PlikiZMaszynami.Keys ends, because standard .NET
            // collections throw if they are changed while being enumerated.
            plikiDoUsuniecia.ForEach(jp =>
            {
                akcje.PlikiZMaszynami.Remove(jp);
            });

            context.SetValue(PlanPobierania, akcje);
            context.SetValue(DocelowaWersjaSystemu, docelowaWersja);
        }
    }
}
