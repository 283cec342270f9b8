/*
 * Surveys one installed system to learn its real state and pick a target version. It builds the
 * expected image from the schemas, downloads the constraint-check modules, then asks the agent
 * about each expected component. The returned component images are collected into obrazZebrany and
 * the measured values into a per-component dictionary. From these it sets aktualnaWersjaSystemu,
 * chooses wersjaDocelowa with WybierzWersjeDocelowa, and builds either an install plan or a change
 * plan into planZmianyWersji. A component the agent cannot check throws and ends the survey for
 * that system.
 */
using System;
using System.Activities;
using System.Activities.Expressions;
using System.Activities.Statements;
using System.Collections.Generic;
using System.Linq;

using AktualizatorWspolne.Kontekst;
using DaneInstalacji.Model;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using WorkflowAktualizatora.ObslugaAgenta;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Workflow half of SprawdzAnkiety: the agent checks each component of the expected version
    /// against the installation and runs the constraint modules; the target version is the newest
    /// one whose constraints the answers meet.
    /// </summary>
    public partial class SprawdzAnkiety
    {
        public SprawdzAnkiety()
        {
            // nowaInstalacja is set before the survey and read only at the end, to choose which
            // plan builder runs.
            Implementation = () =>
            {
                // The expected component surveyed in this iteration.
                var komponent = new DelegateInArgument<ObrazKomponentu>("komponent");
                // Built from the schemas and the context. Its components drive the survey, and its
                // version numbers stamp every collected component.
                var obrazOczekiwany = new Variable<ObrazWersjiSystemu>("obrazOczekiwany");
                // Filled only by ZbudujObrazWersjiSystemu inside the loop, so it stays null when
                // the expected image has no components; the later fallback handles that case.
                var obrazZebrany = new Variable<ObrazWersjiSystemu>("obrazZebrany");
                // Constraint-check actions per component; each survey sends only that component's
                // AkcjeWlasciwe.
                var planSprawdzania = new Variable<PlanInstalacjiSystemu>("planSprawdzaniaOgraniczen");
                // Module files to fetch in this pass, downloaded by PobierzPlikiPlanu.
                var planPobierania = new Variable<PlanPobieraniaPlikow>("planPobieraniaModulow");
                // All module files, mapped to local paths in moduly.
                var pelnyPlanPobierania = new Variable<PlanPobieraniaPlikow>("pelnyPlanPobieraniaModulow");
                // Repository id to local path for each constraint module, sent with every survey.
                var moduly = new Variable<Dictionary<IdPlikuRepo, string>>("modulyOgraniczen");
                // Component name to its measured constraint values. ZbudujSlownikOgraniczenSystemu
                // merges into it, and WybierzWersjeDocelowa flattens it.
                var ograniczenia = new Variable<Dictionary<string, Dictionary<string, string>>>("ograniczeniaSystemu");
                // Declared on the loop body's Sequence, so each component's reply is held
                // separately.
                var odpowiedz = new Variable<PrzekazAnkieteZwrotny>("odpowiedz");
                // Order matters. The survey must finish before aktualnaWersjaSystemu is set, the
                // target is chosen from that version, and the plan builder reads both.
                // nowaInstalacja picks ZbudujPlanInstalacjiSystemu over
                // ZbudujPlanZmianyWersjiSystemu.
                return new Sequence
                {
                    Variables = { obrazOczekiwany, obrazZebrany, planSprawdzania, planPobierania, pelnyPlanPobierania, moduly, ograniczenia },
                    Activities =
                    {
                        new ZbudujWersjeSystemu
                        {
                            // The context is bound by reference to this activity's own argument,
                            // not read through a lambda, so ZbudujWersjeSystemu can write to it.
                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                            KontekstAktualizatora = new ArgumentReference<KontekstAktualizatora>(nameof(kontekstAktualizatora)),
                            SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                            ObrazWersjiSystemu = obrazOczekiwany
                        },
                        new Assign<bool>
                        {
                            To = new ArgumentReference<bool>(nameof(nowaInstalacja)),
                            Value = new InArgument<bool>(env => kontekstAktualizatora.Get(env).Systemy[nazwaSystemu.Get(env)].Wersja == new WersjaWewnetrzna())
                        },
                        new Assign<PlanInstalacjiSystemu>
                        {
                            To = planSprawdzania,
                            Value = new InArgument<PlanInstalacjiSystemu>(env => new FabrykaAkcjiSprawdzaniaOgraniczen(schematyWersji.Get(env)).PobierzAkcjeSprawdzaniaOgraniczen())
                        },
                        new PobierzAkcjeSciaganiaPlikow
                        {
                            SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                            AktualnaWersjaSystemu = obrazOczekiwany,
                            PlanDzialania = planSprawdzania,
                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                            KontekstAktualizatora = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                            DaneInstalacji = new InArgument<DaneInstalcjiKontekstNowy>(env => daneInstalacjiKontekst.Get(env)),
                            PlanPobierania = planPobierania,
                            PelnyPlanPobierania = pelnyPlanPobierania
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
                            PlikiKomponentu = moduly
                        },
                        new ForEach<ObrazKomponentu>
                        {
                            Values = new InArgument<IEnumerable<ObrazKomponentu>>(env => obrazOczekiwany.Get(env).Komponenty),
                            Body = new ActivityAction<ObrazKomponentu>
                            {
                                Argument = komponent,
                                Handler = new Sequence
                                {
                                    Variables = { odpowiedz },
                                    Activities =
                                    {
                                        new PrzetworzAnkiete
                                        {
                                            // Each survey gets two new Guids, one for IdProcesu
                                            // and one for Korelacja. The check plan is looked up
                                            // with the component's name as written in the expected
                                            // image. A reply without CzySukces throws a plain
                                            // Exception, which propagates out of this activity to
                                            // ProcesInstalacji's catch.
                                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                            Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                            Ankieta = new InArgument<PrzekazAnkiete>(env => new PrzekazAnkiete
                                            {
                                                IdProcesu = Guid.NewGuid(),
                                                Korelacja = Guid.NewGuid(),
                                                Komponent = komponent.Get(env).Nazwa,
                                                ObrazKomponentu = komponent.Get(env),
                                                ModulySprawdzaniaOgraniczen = moduly.Get(env),
                                                PlanSprawdzaniaOgraniczen = planSprawdzania.Get(env).AkcjeInstalacjiKomponentow[komponent.Get(env).Nazwa].AkcjeWlasciwe
                                            }),
                                            OdpowiedzNaAnkiete = odpowiedz
                                        },
                                        new If
                                        {
                                            // The agent has logged the cause; the survey of this system stops here.
                                            Condition = new InArgument<bool>(env => !odpowiedz.Get(env).CzySukces),
                                            Then = new Throw
                                            {
                                                Exception = new InArgument<Exception>(env => new Exception("Agent nie sprawdził komponentu " + komponent.Get(env).Nazwa))
                                            }
                                        },
                                        new ZbudujObrazWersjiSystemu
                                        {
                                            ANazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                            AObrazSystemu = obrazZebrany,
                                            AObrazKomponentu = new InArgument<ObrazKomponentu>(env => odpowiedz.Get(env).ObrazKomponentu),
                                            ADuza = new InArgument<uint>(env => obrazOczekiwany.Get(env).Duza),
                                            AMala = new InArgument<uint>(env => obrazOczekiwany.Get(env).Mala),
                                            AKompilacja = new InArgument<uint>(env => obrazOczekiwany.Get(env).Kompilacja),
                                            APoprawka = new InArgument<uint>(env => obrazOczekiwany.Get(env).Poprawka)
                                        },
                                        new ZbudujSlownikOgraniczenSystemu
                                        {
                                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                            NazwaKomponentu = new InArgument<string>(env => komponent.Get(env).Nazwa),
                                            OgraniczeniaKomponentu = new InArgument<Dictionary<string, string>>(env => odpowiedz.Get(env).WartosciOgraniczen),
                                            OgraniczeniaSystemu = ograniczenia
                                        }
                                    }
                                }
                            }
                        },
                        new ZwolnijModulyOgraniczen(),
                        new Assign<ObrazWersjiSystemu>
                        {
                            // With nothing installed no component was surveyed: the expected image stands.
                            To = new ArgumentReference<ObrazWersjiSystemu>(nameof(aktualnaWersjaSystemu)),
                            Value = new InArgument<ObrazWersjiSystemu>(env => obrazZebrany.Get(env) ?? obrazOczekiwany.Get(env))
                        },
                        new Assign<string>
                        {
                            To = new ArgumentReference<string>(nameof(wersjaDocelowa)),
                            Value = new InArgument<string>(env => WybierzWersjeDocelowa(schematyWersji.Get(env), ograniczenia.Get(env), aktualnaWersjaSystemu.Get(env).Wersja.ToString()))
                        },
                        new If
                        {
                            Condition = new InArgument<bool>(env => nowaInstalacja.Get(env)),
                            Then = new ZbudujPlanInstalacjiSystemu
                            {
                                SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                                ObrazSystemu = new InArgument<ObrazWersjiSystemu>(env => aktualnaWersjaSystemu.Get(env)),
                                InformacjeSystemu = new InArgument<InformacjeSystemu>(env => kontekstAktualizatora.Get(env).Systemy[nazwaSystemu.Get(env)]),
                                OgraniczenieWersji = new InArgument<string>(env => wersjaDocelowa.Get(env)),
                                PlanInstalacji = new ArgumentReference<PlanInstalacjiSystemu>(nameof(planZmianyWersji))
                            },
                            Else = new ZbudujPlanZmianyWersjiSystemu
                            {
                                SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                                ObrazSystemu = new ArgumentReference<ObrazWersjiSystemu>(nameof(aktualnaWersjaSystemu)),
                                InformacjeSystemu = new InArgument<InformacjeSystemu>(env => kontekstAktualizatora.Get(env).Systemy[nazwaSystemu.Get(env)]),
                                OgraniczenieWersji = new InArgument<string>(env => wersjaDocelowa.Get(env)),
                                PlanZmianyWersji = new ArgumentReference<PlanInstalacjiSystemu>(nameof(planZmianyWersji))
                            }
                        }
                    }
                };
            };
        }

        /// <summary>
        /// The newest version whose constraints, and those of its component versions, the measured
        /// values meet (Min &lt;= value &lt;= Max); with none, <paramref name="domyslna"/>.
        /// </summary>
        internal static string WybierzWersjeDocelowa(SchematyWersji schematy, Dictionary<string, Dictionary<string, string>> ograniczenia, string domyslna)
        {
            // Flattens every component's measurements into one name-to-value map. A null map, or a
            // null entry within it, counts as empty. When two components report the same name, the
            // first value in enumeration order wins. Example: {k1: {X: a}, k2: {X: b, Y: c}} gives
            // {X: a, Y: c}.
            var wartosci = (ograniczenia ?? new Dictionary<string, Dictionary<string, string>>()).Values
                .Where(o => o != null).SelectMany(o => o).GroupBy(o => o.Key).ToDictionary(g => g.Key, g => g.First().Value);
            // Versions are tried newest first. For each, its own constraints are joined with those
            // of every component version it lists, matching names ignoring case and versions
            // exactly; every constraint must have a measured value in range. A version with no
            // constraints passes, since All over an empty sequence is true. Example: if V3 needs X
            // at most M and X measures above M, while V2 has no constraints, V2 is chosen.
            var wersja = schematy.Wersje.OrderByDescending(w => w.Wersja).FirstOrDefault(w => w.Ograniczenia
                .Concat(w.Komponenty.SelectMany(id => schematy.Komponenty.Where(k => string.Compare(k.Nazwa, id.Nazwa, true) == 0)
                    .SelectMany(k => k.Wersje.Where(kw => kw.Wersja == id.Wersja)).SelectMany(kw => kw.Ograniczenia)))
                .All(o => wartosci.TryGetValue(o.NazwaZaleznosci, out var wartosc) && CzyWZakresie(wartosc, o.WersjaMin, o.WersjaMax)));
            // Without a match the caller's default is returned. SprawdzAnkiety passes the current
            // version's string, so the target stays at the system's present version.
            return wersja == null ? domyslna : wersja.Wersja.ToString();
        }

        /// <summary>
        /// Compares as parsed versions, not as text, so ordering follows WersjaWewnetrzna's
        /// operators.
        /// </summary>
        private static bool CzyWZakresie(string wartosc, string min, string max)
        {
            try
            {
                // A value that ZeStringa rejects with an exception counts as out of range, so that
                // version is skipped.
                var w = WersjaWewnetrzna.ZeStringa(wartosc);
                // Written as not-below and not-above, so a value equal to either bound passes; an
                // empty or null bound leaves that side open.
                return (string.IsNullOrEmpty(min) || !(w < WersjaWewnetrzna.ZeStringa(min)))
                    && (string.IsNullOrEmpty(max) || !(w > WersjaWewnetrzna.ZeStringa(max)));
            }
            catch (Exception)
            {
                // Any exception ends here as false, whether it came from parsing the value or a
                // bound.
                return false;
            }
        }
    }
}
