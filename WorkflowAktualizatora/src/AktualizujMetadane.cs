/*
 * Refreshes the on-disk cache of one system's version schemas. PobierzNumerWersji reports the
 * newest version into the najnowszaWersja argument. The schemas are fetched and written to the
 * path PlikSchematow gives only when that version is above the one recorded for the system in the
 * context, or when the cache file is missing. ProcesInstalacji runs this first for each system and
 * then reads the cache back from the same path, so both sides must keep using PlikSchematow.
 */
using System.Activities;
using System.Activities.Expressions;
using System.Activities.Statements;
using System.IO;

using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji;
using WorkflowWspolne;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Workflow half of AktualizujMetadane: the same steps as AktualizujMetadane2, made of activities.
    /// </summary>
    public partial class AktualizujMetadane
    {
        public AktualizujMetadane()
        {
            Implementation = () =>
            {
                // Holds the fetched schemas only between PobierzSchematyWersji and ZapiszDoPliku;
                // callers get them from the file, not from this variable.
                var schematy = new Variable<SchematyWersji>("schematy");
                // If neither condition holds, nothing is fetched and the existing file is reused,
                // even though its contents came from an earlier run.
                return new Sequence
                {
                    Variables = { schematy },
                    Activities =
                    {
                        new PobierzNumerWersji
                        {
                            // ArgumentReference binds the output by name to this activity's own
                            // najnowszaWersja argument. The parent's variable bound to that
                            // argument receives the value, and the If below compares it against
                            // the recorded version.
                            Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                            NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                            NajnowszaWersja = new ArgumentReference<WersjaWewnetrzna>(nameof(najnowszaWersja))
                        },
                        new If
                        {
                            Condition = new InArgument<bool>(env => najnowszaWersja.Get(env) > kontekstAktualizatora.Get(env).Systemy[nazwaSystemu.Get(env)].Wersja
                                || !File.Exists(PlikSchematow(kontekstAktualizatora.Get(env), nazwaSystemu.Get(env)))),
                            Then = new Sequence
                            {
                                Activities =
                                {
                                    new PobierzSchematyWersji
                                    {
                                        Kontekst = new InArgument<KontekstAktualizatora>(env => kontekstAktualizatora.Get(env)),
                                        NazwaSystemu = new InArgument<string>(env => nazwaSystemu.Get(env)),
                                        SchematyWersjiSystemu = schematy
                                    },
                                    new SprawdzPodkatalog
                                    {
                                        KatalogRoboczy = new InArgument<string>(env => kontekstAktualizatora.Get(env).KatalogRoboczy),
                                        Podkatalog = "Schematy"
                                    },
                                    new ZapiszDoPliku
                                    {
                                        ObiektDoZapisu = new InArgument<object>(env => schematy.Get(env)),
                                        PlikZapisu = new InArgument<string>(env => PlikSchematow(kontekstAktualizatora.Get(env), nazwaSystemu.Get(env)))
                                    }
                                }
                            }
                        }
                    }
                };
            };
        }

        /// <summary>
        /// The cache of a system's SchematyWersji, as AktualizujMetadane2 names it.
        /// </summary>
        internal static string PlikSchematow(KontekstAktualizatora kontekst, string nazwaSystemu)
        {
            // Example: KatalogRoboczy C:\Praca and system Abc give
            // C:\Praca\Schematy\Abc_schematy.bin. The Schematy folder here matches the Podkatalog
            // that is checked before the write.
            return Path.Combine(kontekst.KatalogRoboczy, "Schematy", nazwaSystemu + "_schematy.bin");
        }
    }
}
