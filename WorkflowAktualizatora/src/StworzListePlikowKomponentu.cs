/*
 * Maps the files that a download plan assigns to kwIdAgenta to their file GUIDs from the
 * installation database. Each selected plan key becomes an IdPlikuRepo that holds its version as a
 * string. That string is parsed back to compare with the database's internal version. The result
 * maps each IdPlikuRepo to its GUID text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Activities;

using DaneInstalacji.Model;
using DaneInstalacji.Encje;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace WorkflowAktualizatora
{
    public sealed class StworzListePlikowKomponentu : CodeActivity
    {
        public InArgument<DaneInstalcjiKontekstNowy> DaneInstalacji { get; set; }
        public InArgument<KontekstAktualizatora> KontekstAktualizatora { get; set; }
        public InArgument<PlanPobieraniaPlikow> PlanPobierania { get; set; }
        public OutArgument<Dictionary<IdPlikuRepo, string>> PlikiKomponentu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            DaneInstalcjiKontekstNowy daneInstalacji = context.GetValue(this.DaneInstalacji);
            context.GetValue(KontekstAktualizatora);
            PlanPobieraniaPlikow planPobierania = context.GetValue(PlanPobierania);


            int kwIdAgenta = -3;

            // Keeps entries whose value contains kwIdAgenta, so a file listed for several ids is
            // included as long as this one is among them.
            List<IdPlikuRepo> plikiPolecenia = planPobierania.PlikiZMaszynami.Where(kv => kv.Value.Contains(kwIdAgenta)).Select(kv => new UslugaAktualizacji.IdPlikuRepo { Nazwa = kv.Key.Nazwa, Wersja = kv.Key.Wersja.ToString() }).ToList();

            Dictionary<IdPlikuRepo, string> plikiKomponentu = new Dictionary<IdPlikuRepo, string>();
            // For each file, WersjePlikow is loaded with its Plik rows and filtered in memory.
            // First throws InvalidOperationException when no row has the same name, ignoring case,
            // and the same internal version.
            plikiPolecenia.ForEach(pd =>
                {
                    Guid idPliku = daneInstalacji.WersjePlikow   // wewnetrzna wersja uzywana we wzorcech jest uniwersalna z wersja uzywana w bazie
                                                                                       // wiec mozna tak porownywac
                        .Include("Plik").ToList()
                        .Where(wp => string.Compare(wp.Plik.Nazwa, pd.Nazwa, true) == 0   // porownanie bez uwzglednienia wielkosci liter
                                     && wp.Wersja.Wewnetrzna == WersjaWewnetrzna.ZeStringa(pd.Wersja)
                                    ).Select(wp => wp.GuidPliku).First();
                    // Add throws ArgumentException if an equal IdPlikuRepo key is already present.
                    plikiKomponentu.Add(pd, idPliku.ToString());
                });
            // With no planned files the output is an empty dictionary.
            context.SetValue(PlikiKomponentu, plikiKomponentu);
        }
    }
}
