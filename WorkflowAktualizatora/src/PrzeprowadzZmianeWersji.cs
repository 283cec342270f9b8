/*
 * Carries out one system's change from the current image to the target version in a fixed order.
 * First it works out the files to download, trims that list against the plan and downloads it. It
 * then maps the full file list to local paths, builds the executable plan and backs up the
 * components that already exist. Finally it prepares and installs each planned component in turn.
 * The context and log are updated, and the status set to Sukces, only after every component
 * succeeds. A BladInstalacji in these steps is caught, and the rollback plan is built from the
 * names recorded in zmienioneKomponenty.
 */
using System.Activities;
using System.Activities.Expressions;
using System.Activities.Statements;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;
using DaneInstalacji.Model;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;
using WorkflowAktualizatora.Dziennik;
using WorkflowAktualizatora.KopiaZapasowa;
using WorkflowAktualizatora.ObslugaAgenta;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Workflow half of PrzeprowadzZmianeWersji: downloads, backs up and installs component by
    /// component. When the agent fails (BladInstalacji) the rollback plan of the components changed
    /// so far is built and the status is a failure; any other error goes to the caller.
    /// </summary>
    public partial class PrzeprowadzZmianeWersji
    {
        /// <summary>
        /// Variables and delegate arguments are created inside the Implementation delegate, so each
        /// built activity tree has its own.
        /// </summary>
        public PrzeprowadzZmianeWersji()
        {
            // The backup loop keeps only current-image components whose names match a plan key,
            // ignoring case. Components that the plan adds, and that are absent from the current
            // image, get no backup. All backups finish before the first component is installed.
            Implementation = () =>
            {
                // Names of existing components, one per backup iteration.
                var kopiowanyKomponent = new DelegateInArgument<string>("kopiowanyKomponent");
                // Plan keys, one per install iteration.
                var nazwaKomponentu = new DelegateInArgument<string>("nazwaKomponentu");
                // The caught installation error, logged and passed to ZbudujPlanWycofania.
                var blad = new DelegateInArgument<BladInstalacji>("blad");
                // Files to fetch in this pass. DostosujAkcjePobieraniaPlikow trims it in place
                // before PobierzPlikiPlanu downloads it.
                var planPobierania = new Variable<PlanPobieraniaPlikow>("planPobierania");
                // All files the change needs. StworzListePlikowKomponentu maps this full list, not
                // the trimmed one, so plikiKomponentu covers files beyond those downloaded in this
                // pass.
                var pelnyPlanPobierania = new Variable<PlanPobieraniaPlikow>("pelnyPlanPobierania");
                // Maps each repository file id to its local path. Read by the plan builder and by
                // each component's preparation and install.
                var plikiKomponentu = new Variable<Dictionary<IdPlikuRepo, string>>("plikiKomponentu");
                // The plan actually executed. Its keys drive both the backup filter and the
                // install loop, and it is passed to the rollback.
                var planDoWykonania = new Variable<PlanInstalacjiSystemu>("planDoWykonania");
                // The default expression creates a new list for each run, so it starts empty. A
                // name is added only after AktualizujKomponent returns. Example: with keys a, b, c
                // where b throws BladInstalacji, the list stays [a]; b is absent even though its
                // install began, and c never started.
                var zmienioneKomponenty = new Variable<List<string>>("zmienioneKomponenty", env => new List<string>());
                // Declared on the install loop body's Sequence rather than the outer one, so each
                // component iteration gets its own plan value.
                var planKomponentu = new Variable<PlanInstalacjiKomponentu>("planKomponentu");
                // The TryCatch is the only child. After a caught BladInstalacji the activity
                // completes normally with Porazka, and the caller's If decides on rollback.
                return new Sequence
                {
                    Variables = { planPobierania, pelnyPlanPobierania, plikiKomponentu, planDoWykonania, zmienioneKomponenty },
                    Activities =
                    {
                        new TryCatch
                        {
                            // Everything from planning the downloads to setting Sukces is inside
                            // the Try, but only BladInstalacji is caught. Any other exception
                            // leaves statusAktualizacji unassigned here and propagates.
                            // AktualizujKontekst runs only after the install loop has finished
                            // every component; it writes docelowaWersjaSystemu into the context
                            // through a reference to this activity's own argument.
                            Try = new Sequence
                            {
                                Activities =
                                {
                                    new PobierzAkcjeSciaganiaPlikow
                                    {
                                        // PobierzAkcjeSciaganiaPlikow also fills
                                        // docelowaWersjaSystemu, bound by name to this activity's
                                        // own argument. That value later feeds AktualizujKontekst
                                        // and, through the caller, the rollback.
                                        SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                                        AktualnaWersjaSystemu = new InArgument<ObrazWersjiSystemu>(env => aktualnaWersjaSystemu.Get(env)),
                                        PlanDzialania = new InArgument<PlanInstalacjiSystemu>(env => planZmianyWersji.Get(env)),
                                        NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                        KontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        DaneInstalacji = new InArgument<DaneInstalcjiKontekstNowy>(env => daneInstalacjiKontekst.Get(env)),
                                        PlanPobierania = planPobierania,
                                        PelnyPlanPobierania = pelnyPlanPobierania,
                                        DocelowaWersjaSystemu = new ArgumentReference<ObrazWersjiSystemu>(nameof(docelowaWersjaSystemu))
                                    },
                                    new DostosujAkcjePobieraniaPlikow
                                    {
                                        PlanDzialania = new InArgument<PlanInstalacjiSystemu>(env => planZmianyWersji.Get(env)),
                                        PierwotnyPlanPobierania = planPobierania
                                    },
                                    new PobierzPlikiPlanu
                                    {
                                        KontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        DaneInstalacji = new InArgument<DaneInstalcjiKontekstNowy>(env => daneInstalacjiKontekst.Get(env)),
                                        PlanPobierania = planPobierania
                                    },
                                    new StworzListePlikowKomponentu
                                    {
                                        DaneInstalacji = new InArgument<DaneInstalcjiKontekstNowy>(env => daneInstalacjiKontekst.Get(env)),
                                        KontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        PlanPobierania = pelnyPlanPobierania,
                                        PlikiKomponentu = plikiKomponentu
                                    },
                                    new PrzygotujPlanInstalacjiKomponentow
                                    {
                                        PlanAktualizacjiSystemu = new InArgument<PlanInstalacjiSystemu>(env => planZmianyWersji.Get(env)),
                                        PlikiKomponentu = plikiKomponentu,
                                        PlanAktualizacjiDoWykonania = planDoWykonania
                                    },
                                    new ForEach<string>
                                    {
                                        // Components present before the change, by their names in the image (plan keys are lower-case).
                                        Values = new InArgument<IEnumerable<string>>(env => aktualnaWersjaSystemu.Get(env).Komponenty.Select(ko => ko.Nazwa)
                                            .Where(n => planDoWykonania.Get(env).AkcjeInstalacjiKomponentow.Keys.Any(k => string.Compare(k, n, true) == 0))),
                                        Body = new ActivityAction<string>
                                        {
                                            Argument = kopiowanyKomponent,
                                            Handler = new UtworzKopieZapasowaInstalacji
                                            {
                                                KatalogInstalacji = new InArgument<string>(env => kontekstAktualizatora.Get(env).KatalogInstalacji),
                                                KatalogZapasowy = new InArgument<string>(env => KatalogKopii(kontekstAktualizatora.Get(env))),
                                                NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                                NazwaKomponentu = kopiowanyKomponent,
                                                AktualnaWersja = new InArgument<ObrazWersjiSystemu>(env => aktualnaWersjaSystemu.Get(env))
                                            }
                                        }
                                    },
                                    new ForEach<string>
                                    {
                                        Values = new InArgument<IEnumerable<string>>(env => planDoWykonania.Get(env).AkcjeInstalacjiKomponentow.Keys),
                                        Body = new ActivityAction<string>
                                        {
                                            Argument = nazwaKomponentu,
                                            Handler = new Sequence
                                            {
                                                Variables = { planKomponentu },
                                                Activities =
                                                {
                                                    new PrzygotujPlanInstalacjiKomponentu
                                                    {
                                                        // For each component, preparation builds
                                                        // planKomponentu from the system-wide
                                                        // planDoWykonania and the file map.
                                                        // AktualizujKomponent then executes that plan with
                                                        // the same plikiKomponentu, and the name is recorded
                                                        // last.
                                                        NowaInstalacja = new InArgument<bool>(env => nowaInstalacja.Get(env)),
                                                        NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                                        NazwaKomponentu = nazwaKomponentu,
                                                        Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                                        PlanAktualizacjiSystemu = planDoWykonania,
                                                        PlikiKomponentu = plikiKomponentu,
                                                        PlanDoWykonania = planKomponentu
                                                    },
                                                    new AktualizujKomponent
                                                    {
                                                        NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                                        NazwaKomponentu = nazwaKomponentu,
                                                        Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                                        PlanDoWykonania = planKomponentu,
                                                        PlikiKomponentu = plikiKomponentu
                                                    },
                                                    new AddToCollection<string>
                                                    {
                                                        Collection = zmienioneKomponenty,
                                                        Item = nazwaKomponentu
                                                    }
                                                }
                                            }
                                        }
                                    },
                                    new AktualizujKontekst
                                    {
                                        Kontekst = new ArgumentReference<KontekstAktualizatora>(nameof(kontekstAktualizatora)),
                                        AktualnaWersja = new InArgument<ObrazWersjiSystemu>(env => docelowaWersjaSystemu.Get(env)),
                                        NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                        WersjaDocelowa = new InArgument<string>(env => wersjaDocelowa.Get(env))
                                    },
                                    new DodajWpisDziennika
                                    {
                                        ID = 1,
                                        TypZdarzenia = ETypZdarzenia.Informacja,
                                        Komunikat = new InArgument<string>(env => "Zmieniono wersję systemu " + nazwaSystemu.Get(env) + " na " + wersjaDocelowa.Get(env))
                                    },
                                    new Assign<EStatusAktualizacji>
                                    {
                                        To = new ArgumentReference<EStatusAktualizacji>(nameof(statusAktualizacji)),
                                        Value = EStatusAktualizacji.Sukces
                                    }
                                }
                            },
                            Catches =
                            {
                                new Catch<BladInstalacji>
                                {
                                    // ZbudujPlanWycofania receives the plan both as computed and
                                    // as executed, the installed names, the error and the pair of
                                    // versions: PoprzedniaWersja comes from the current image and
                                    // NowaWersja is the target. The result is written by name to
                                    // this activity's planWycofaniaInstalacji argument, then the
                                    // status is set to Porazka for the caller's If.
                                    Action = new ActivityAction<BladInstalacji>
                                    {
                                        Argument = blad,
                                        Handler = new Sequence
                                        {
                                            Activities =
                                            {
                                                new DodajWpisDziennika
                                                {
                                                    // Logged before the rollback plan is built, so the
                                                    // cause is recorded even if building the plan
                                                    // throws.
                                                    ID = 1,
                                                    TypZdarzenia = ETypZdarzenia.Blad,
                                                    Komunikat = new InArgument<string>(env => "Instalacja systemu " + nazwaSystemu.Get(env) + " nie powiodła się, zmiany zostaną wycofane"),
                                                    Opis = new InArgument<string>(env => blad.Get(env).ToString())
                                                },
                                                new ZbudujPlanWycofania
                                                {
                                                    NowaWersja = new InArgument<string>(env => wersjaDocelowa.Get(env)),
                                                    PoprzedniaWersja = new InArgument<string>(env => aktualnaWersjaSystemu.Get(env).Wersja.ToString()),
                                                    ZmienioneKomponenty = zmienioneKomponenty,
                                                    SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                                                    DaneBleduInstalacji = new InArgument<System.Exception>(env => blad.Get(env)),
                                                    PlanAktualizacjiSystemu = new InArgument<PlanInstalacjiSystemu>(env => planZmianyWersji.Get(env)),
                                                    PlanAktualizacjiDoWykonania = planDoWykonania,
                                                    PlanWycofania = new ArgumentReference<PlanInstalacjiSystemu>(nameof(planWycofaniaInstalacji))
                                                },
                                                new Assign<EStatusAktualizacji>
                                                {
                                                    To = new ArgumentReference<EStatusAktualizacji>(nameof(statusAktualizacji)),
                                                    Value = EStatusAktualizacji.Porazka
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
            };
        }

        /// <summary>
        /// Where UtworzKopieZapasowaInstalacji keeps backups, one folder per version and component.
        /// </summary>
        internal static string KatalogKopii(KontekstAktualizatora kontekst)
        {
            // Example: KatalogRoboczy C:\Praca gives C:\Praca\KopiaZapasowa.
            return Path.Combine(kontekst.KatalogRoboczy, "KopiaZapasowa");
        }
    }
}
