/*
 * Runs the update pass for every system named in the context's Systemy. For each system it
 * refreshes the cached schemas, loads them from disk, and surveys the installation to get the
 * current image, the target version and the plan. Only when the plan holds at least one action
 * does it perform the version change, followed by a rollback if the change reports Porazka. Each
 * system's work sits in its own TryCatch, so an exception is logged and the loop moves on to the
 * next system. Results pass between steps through per-iteration variables bound to the children's
 * arguments.
 */
using System;
using System.Activities;
using System.Activities.Statements;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;
using DaneInstalacji.Model;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;
using WorkflowAktualizatora.Dziennik;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Workflow half of ProcesInstalacji: for each system, metadata, survey and, when the plan has
    /// actions, the version change with its rollback on failure. A failure ends that system's pass
    /// in the log.
    /// </summary>
    public partial class ProcesInstalacji
    {
        public ProcesInstalacji()
        {
            Implementation = () =>
            {
                // The current key of Systemy; children use it to index Systemy and to build file
                // names.
                var system = new DelegateInArgument<string>("nazwaSystemu");
                // The caught exception, read by the log entry in the catch.
                var wyjatek = new DelegateInArgument<Exception>("wyjatek");
                // Written by AktualizujMetadane through its najnowszaWersja argument.
                var najnowszaWersja = new Variable<WersjaWewnetrzna>("najnowszaWersja");
                // Loaded from the cache file after the metadata step, then shared by the survey,
                // the change and the rollback.
                var schematy = new Variable<SchematyWersji>("schematyWersji");
                // Output of SprawdzAnkiety. A null plan, or one with no actions, means the change
                // is skipped.
                var plan = new Variable<PlanInstalacjiSystemu>("planZmianyWersji");
                // Set by SprawdzAnkiety to the collected image, or to the expected one when
                // nothing was collected. The change backs up components listed in it, and the
                // rollback receives it too.
                var aktualnaWersja = new Variable<ObrazWersjiSystemu>("aktualnaWersjaSystemu");
                // Filled during the change, then handed to the rollback.
                var docelowaWersja = new Variable<ObrazWersjiSystemu>("docelowaWersjaSystemu");
                // True when the version recorded in the context equals a freshly constructed
                // WersjaWewnetrzna; this selects the install plan over the change plan.
                var nowaInstalacja = new Variable<bool>("nowaInstalacja");
                // The chosen target version as a string. The change uses it for the context
                // update, the log entry and the rollback plan.
                var wersjaDocelowa = new Variable<string>("wersjaDocelowa");
                // Set only when the change catches BladInstalacji, and read only by the rollback.
                var planWycofania = new Variable<PlanInstalacjiSystemu>("planWycofaniaInstalacji");
                // Assigned by the change: Sukces when every step finished, Porazka after
                // BladInstalacji. Any other exception skips this check altogether.
                var status = new Variable<EStatusAktualizacji>("statusAktualizacji");
                // Variables are declared on the Try sequence inside the loop body, so each system
                // starts with fresh values. Only what is stored in the context carries over
                // between systems.
                return new ForEach<string>
                {
                    Values = new InArgument<IEnumerable<string>>(env => kontekstAktualizatora.Get(env).Systemy.Keys),
                    Body = new ActivityAction<string>
                    {
                        Argument = system,
                        Handler = new TryCatch
                        {
                            Try = new Sequence
                            {
                                Variables = { najnowszaWersja, schematy, plan, aktualnaWersja, docelowaWersja, nowaInstalacja, wersjaDocelowa, planWycofania, status },
                                Activities =
                                {
                                    new DodajWpisDziennika
                                    {
                                        // Logged first, so each system's pass shows an entry even
                                        // when the metadata step fails.
                                        ID = 1,
                                        TypZdarzenia = ETypZdarzenia.Informacja,
                                        Komunikat = new InArgument<string>(env => "Sprawdzanie aktualizacji systemu " + system.Get(env))
                                    },
                                    new AktualizujMetadane
                                    {
                                        kontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        nazwaSystemu = system,
                                        najnowszaWersja = najnowszaWersja
                                    },
                                    new Assign<SchematyWersji>
                                    {
                                        To = schematy,
                                        Value = new InArgument<SchematyWersji>(env => WczytajSchematy(AktualizujMetadane.PlikSchematow(kontekstAktualizatora.Get(env), system.Get(env))))
                                    },
                                    new SprawdzAnkiety
                                    {
                                        daneInstalacjiKontekst = new InArgument<DaneInstalcjiKontekstNowy>(env => kontekstDanychInstalacji.Get(env)),
                                        schematyWersji = schematy,
                                        kontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        nazwaSystemu = system,
                                        planZmianyWersji = plan,
                                        aktualnaWersjaSystemu = aktualnaWersja,
                                        nowaInstalacja = nowaInstalacja,
                                        wersjaDocelowa = wersjaDocelowa
                                    },
                                    new If
                                    {
                                        Condition = new InArgument<bool>(env => plan.Get(env) != null && plan.Get(env).AkcjeInstalacjiKomponentow.Values
                                            .Any(p => p.AkcjePoczatkowe.Count + p.AkcjeWlasciwe.Count + p.AkcjeKoncowe.Count > 0)),
                                        Then = new Sequence
                                        {
                                            Activities =
                                            {
                                                new PrzeprowadzZmianeWersji
                                                {
                                                    // Plain variables are bound here so that the outputs
                                                    // the change writes (status, rollback plan, target
                                                    // image) are in place for the If that follows.
                                                    kontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                                    planZmianyWersji = plan,
                                                    daneInstalacjiKontekst = new InArgument<DaneInstalcjiKontekstNowy>(env => kontekstDanychInstalacji.Get(env)),
                                                    nazwaSystemu = system,
                                                    schematyWersji = schematy,
                                                    nowaInstalacja = nowaInstalacja,
                                                    aktualnaWersjaSystemu = aktualnaWersja,
                                                    wersjaDocelowa = wersjaDocelowa,
                                                    planWycofaniaInstalacji = planWycofania,
                                                    statusAktualizacji = status,
                                                    docelowaWersjaSystemu = docelowaWersja
                                                },
                                                new If
                                                {
                                                    Condition = new InArgument<bool>(env => status.Get(env) == EStatusAktualizacji.Porazka),
                                                    Then = new WycofajZmianeWersji
                                                    {
                                                        kontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                                        schematyWersji = schematy,
                                                        aktualnaWersjaSystemu = aktualnaWersja,
                                                        nazwaSystemu = system,
                                                        planWycofaniaWersji = planWycofania,
                                                        daneInstalacjiKontekst = new InArgument<DaneInstalcjiKontekstNowy>(env => kontekstDanychInstalacji.Get(env)),
                                                        docelowaWersjaSystemu = docelowaWersja,
                                                        nowaInstalacja = nowaInstalacja
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            },
                            Catches =
                            {
                                new Catch<Exception>
                                {
                                    // Covers every step of the Try, including the rollback; after
                                    // logging, the ForEach continues with the next system. Opis
                                    // carries the exception's ToString, so the stack trace is kept
                                    // in the log.
                                    Action = new ActivityAction<Exception>
                                    {
                                        Argument = wyjatek,
                                        Handler = new DodajWpisDziennika
                                        {
                                            ID = 1,
                                            TypZdarzenia = ETypZdarzenia.Blad,
                                            Komunikat = new InArgument<string>(env => "Aktualizacja systemu " + system.Get(env) + " nie powiodła się"),
                                            Opis = new InArgument<string>(env => wyjatek.Get(env).ToString())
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
        /// Reads the SchematyWersji cached by AktualizujMetadane.
        /// </summary>
        internal static SchematyWersji WczytajSchematy(string plik)
        {
            // AktualizujMetadane runs its fetch-and-write branch whenever this file is missing, so
            // this read follows that write. If the file is still absent, File.OpenRead throws and
            // the workflow's catch logs it.
            using (var strumien = File.OpenRead(plik))
            {
                // The stream must hold a serialized SchematyWersji; any other root object makes
                // the cast throw InvalidCastException.
                return (SchematyWersji)new BinaryFormatter().Deserialize(strumien);
            }
        }
    }
}
