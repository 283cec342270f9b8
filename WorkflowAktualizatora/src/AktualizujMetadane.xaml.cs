/*
 * Declares the arguments of a workflow activity that takes the updater context and a system name,
 * and passes the newest version both in and out.
 */
using DaneInstalacji.Model;

namespace WorkflowAktualizatora
{
    using System;

    using System.Activities;

    public partial class AktualizujMetadane : Activity
    {
        /// <summary>
        /// Kontekst uruchomienia aktualizatora
        /// </summary>
        public InArgument<AktualizatorWspolne.Kontekst.KontekstAktualizatora> kontekstAktualizatora { get; set; }

        public InArgument<String> nazwaSystemu { get; set; }

        /// <summary>
        /// Because this is in/out, the caller's variable supplies a value and can receive an
        /// updated one.
        /// </summary>
        public InOutArgument<UslugaAktualizacji.WersjaWewnetrzna> najnowszaWersja { get; set; }
    }
}
