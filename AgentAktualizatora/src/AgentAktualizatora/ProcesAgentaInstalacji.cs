/*
 * Holds one installation agent process: its Guid, a system name, and downloaded files mapped by
 * name, then internal version, to a Guid.
 */
using System;
using System.Collections.Generic;
using UslugaAktualizacji;

namespace AgentAktualizatora
{
    public class ProcesAgentaInstalacji
    {
        public Guid IdProcesu { get; set; }
        public String System { get; set; }
        /// <summary>
        /// Fixed at -3 for every instance, with no setter.
        /// </summary>
        public int IdAktualizatora { get { return -3; } }
        public Dictionary<String, Dictionary<WersjaWewnetrzna, Guid>> SciagnietePliki { get; set; }

        public ProcesAgentaInstalacji()
        {
            SciagnietePliki = new Dictionary<String, Dictionary<WersjaWewnetrzna, Guid>>();
        }
    }
}
