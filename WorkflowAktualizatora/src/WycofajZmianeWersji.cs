/*
 * Builds the body of the rollback activity as one Sequence of seven steps that run in order and
 * pass data through four workflow variables. The download plans feed file downloading and the
 * component file list. The file list and the prepared rollback plan then feed execution, after
 * which the backup directory is restored and a warning entry is logged. Every input is read from
 * the activity's own arguments through lambdas, so values are taken from the running instance's
 * environment, not fixed when the tree is built.
 */
using System.Activities;
using System.Activities.Statements;
using System.Collections.Generic;

using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;
using DaneInstalacji.Model;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using WorkflowAktualizatora.Dziennik;
using WorkflowAktualizatora.KopiaZapasowa;
using WorkflowAktualizatora.ObslugaAgenta;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Workflow half of WycofajZmianeWersji: downloads what the rollback plan needs, runs it through
    /// the agent from the changed version back, restores the backup and logs the rollback.
    /// </summary>
    public partial class WycofajZmianeWersji
    {
        /// <summary>
        /// The constructor only assigns Implementation; the workflow runtime calls that delegate to
        /// get the activity tree, so nothing here touches arguments or files.
        /// </summary>
        public WycofajZmianeWersji()
        {
            // Each call of this delegate creates new Variable and child activity objects, so no
            // activity instance is shared between trees.
            Implementation = () =>
            {
                // Written by PobierzAkcjeSciaganiaPlikow and read only by PobierzPlikiPlanu, so
                // this is the plan whose files are actually fetched.
                var planPobierania = new Variable<PlanPobieraniaPlikow>("planPobierania");
                // Also written by the first step but read only by StworzListePlikowKomponentu;
                // keeping it apart from planPobierania lets the file list cover the full plan
                // while downloading follows the other one.
                var pelnyPlanPobierania = new Variable<PlanPobieraniaPlikow>("pelnyPlanPobierania");
                // Maps IdPlikuRepo to a string per file; filled by StworzListePlikowKomponentu and
                // read by both PrzygotujPlanWycofaniaKomponentow and WykonajPlanWycofania, so both
                // see the same mapping.
                var plikiKomponentu = new Variable<Dictionary<IdPlikuRepo, string>>("plikiKomponentu");
                // Its workflow name is "planWycofaniaDoWykonania" while the C# name is shorter.
                // WykonajPlanWycofania reads this prepared plan, not the planWycofaniaWersji
                // argument the earlier steps use.
                var planDoWykonania = new Variable<PlanInstalacjiSystemu>("planWycofaniaDoWykonania");
                // The order of the children is the order of data: a step placed above the one that
                // writes its variable would read the variable's default, null for these reference
                // types.
                return new Sequence
                {
                    Variables = { planPobierania, pelnyPlanPobierania, plikiKomponentu, planDoWykonania },
                    Activities =
                    {
                        new PobierzAkcjeSciaganiaPlikow
                        {
                            // AktualnaWersjaSystemu is bound to docelowaWersjaSystemu, the version
                            // the change went to, since the rollback starts from there; the final
                            // log entry names aktualnaWersjaSystemu as the version returned to.
                            SchematyWersji = new InArgument<SchematyWersji>(env => schematyWersji.Get(env)),
                            AktualnaWersjaSystemu = new InArgument<ObrazWersjiSystemu>(env => docelowaWersjaSystemu.Get(env)),
                            PlanDzialania = new InArgument<PlanInstalacjiSystemu>(env => planWycofaniaWersji.Get(env)),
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
                            PlikiKomponentu = plikiKomponentu
                        },
                        new PrzygotujPlanWycofaniaKomponentow
                        {
                            NowaInstalacja = new InArgument<bool>(env => nowaInstalacja.Get(env)),
                            PlanWycofaniaSystemu = new InArgument<PlanInstalacjiSystemu>(env => planWycofaniaWersji.Get(env)),
                            PlikiKomponentu = plikiKomponentu,
                            PlanWycofaniaDoWykonania = planDoWykonania
                        },
                        new WykonajPlanWycofania
                        {
                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                            Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                            PlanWycofaniaSystemu = planDoWykonania,
                            PlikiKomponentu = plikiKomponentu
                        },
                        new PrzywrocKopieZapasowaInstalacji
                        {
                            Text = new InArgument<string>(env => PrzeprowadzZmianeWersji.KatalogKopii(kontekstAktualizatora.Get(env)))
                        },
                        new DodajWpisDziennika
                        {
                            ID = 1,
                            TypZdarzenia = ETypZdarzenia.Ostrzezenie,
                            Komunikat = new InArgument<string>(env => "Wycofano zmianę wersji systemu " + nazwaSystemu.Get(env)
                                + " do wersji " + aktualnaWersjaSystemu.Get(env).Wersja.ToString())
                        }
                    }
                };
            };
        }
    }
}
