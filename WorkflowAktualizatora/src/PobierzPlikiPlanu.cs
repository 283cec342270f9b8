/*
 * Makes sure the download folder exists under the working folder, then runs one PobierzPlik
 * activity for each download action in the plan. Each of those activities writes into the folder
 * that KatalogPobranych returns.
 */
using System.Activities;
using System.Activities.Statements;
using System.Collections.Generic;
using System.IO;

using AktualizatorWspolne.Kontekst;
using DaneInstalacji.Model;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using WorkflowWspolne;

using Dane = UslugaAktualizacji.AkcjePobieraniaPlikow;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Downloads each file of a download plan into KatalogRoboczy\KatalogTymczasowy\KatalogPobierania,
    /// where PobierzAkcjeSciaganiaPlikow looks for earlier downloads.
    /// </summary>
    public sealed class PobierzPlikiPlanu : Activity
    {
        public InArgument<KontekstAktualizatora> KontekstAktualizatora { get; set; }
        public InArgument<DaneInstalcjiKontekstNowy> DaneInstalacji { get; set; }
        /// <summary>
        /// Only the keys of PlikiZMaszynami are iterated. With an empty plan the folder is still
        /// checked and nothing is downloaded.
        /// </summary>
        public InArgument<PlanPobieraniaPlikow> PlanPobierania { get; set; }

        public PobierzPlikiPlanu()
        {
            Implementation = () =>
            {
                // The Dane alias names the plan's action type, which keeps it apart from the
                // PobierzPlik activity that carries each action out in the loop.
                var akcja = new DelegateInArgument<Dane.PobierzPlik>("akcja");
                return new Sequence
                {
                    Activities =
                    {
                        new SprawdzPodkatalog
                        {
                            // The relative part given here, joined to KatalogRoboczy, is the same
                            // path KatalogPobranych builds. Change both together, or downloads go
                            // to a folder that was never checked.
                            KatalogRoboczy = new InArgument<string>(env => KontekstAktualizatora.Get(env).KatalogRoboczy),
                            Podkatalog = new InArgument<string>(env => Path.Combine(KontekstAktualizatora.Get(env).KatalogTymczasowy, KontekstAktualizatora.Get(env).KatalogPobierania))
                        },
                        new ForEach<Dane.PobierzPlik>
                        {
                            Values = new InArgument<IEnumerable<Dane.PobierzPlik>>(env => PlanPobierania.Get(env).PlikiZMaszynami.Keys),
                            Body = new ActivityAction<Dane.PobierzPlik>
                            {
                                Argument = akcja,
                                Handler = new PobierzPlik
                                {
                                    FolderPobierania = new InArgument<string>(env => KatalogPobranych(KontekstAktualizatora.Get(env))),
                                    Akcja = akcja,
                                    DaneInstalacji = new InArgument<DaneInstalcjiKontekstNowy>(env => DaneInstalacji.Get(env))
                                }
                            }
                        }
                    }
                };
            };
        }

        internal static string KatalogPobranych(KontekstAktualizatora kontekst)
        {
            // Example: C:\Praca, Tmp and Pobrane give C:\Praca\Tmp\Pobrane. If a later part is an
            // absolute path, Path.Combine drops the parts before it.
            return Path.Combine(kontekst.KatalogRoboczy, kontekst.KatalogTymczasowy, kontekst.KatalogPobierania);
        }
    }
}
