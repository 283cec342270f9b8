/*
 * Holds serializable descriptions of extra component actions and a plan that groups lists of them
 * under string keys. AkcjaDodatkowa is the shared base of six concrete actions, and each one only
 * carries names, paths and options for whatever code executes it. The KnownType attributes let
 * DataContractSerializer rebuild the right subclass when an entry sits in the plan's
 * List<AkcjaDodatkowa>.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe
{
    /// <summary>
    /// Abstrakcyjna klasa do przeprowadzania specyficznych akcji na komponencie po jego aktualizacji
    /// </summary>
    [DataContract]
    [Serializable]
    [KnownType(typeof(UruchomUsluge))]
    [KnownType(typeof(ZatrzymajUsluge))]
    [KnownType(typeof(ZakonczProces))]
    [KnownType(typeof(ZainstalujUsluge))]
    [KnownType(typeof(OdinstalujUsluge))]
    [KnownType(typeof(UruchomProces))]
    public abstract class AkcjaDodatkowa : AkcjaInstalacjiKomponentu
    {
        /// <summary>
        /// Each new subclass needs its own KnownType entry on this class. Without one,
        /// DataContractSerializer rejects that subclass wherever the declared type is
        /// AkcjaDodatkowa.
        /// </summary>
        protected AkcjaDodatkowa()
        {
        }
    }

    [DataContract]
    [Serializable]
    public class UruchomProces : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }

        [DataMember]
        public string Sciezka { get; set; }
    }

    [DataContract]
    [Serializable]
    public class OdinstalujUsluge : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }
    }

    [DataContract]
    [Serializable]
    public class ZainstalujUsluge : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }

        [DataMember]
        public string OpisUslugi { get; set; }

        [DataMember]
        public string Sciezka { get; set; }

        /// <summary>
        /// When left unset, this reads Automatyczny, the zero member of EStartUslugi.
        /// </summary>
        [DataMember]
        public EStartUslugi Autostart { get; set; }

        /// <summary>
        /// When left unset, this reads Blad, the zero member of EKonflikt.
        /// </summary>
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }
    }

    [Serializable]
    [DataContract]
    public enum EStartUslugi
    {
        [EnumMember] Automatyczny,
        [EnumMember] Manualny,
        [EnumMember] Wylaczony
    }

    [DataContract]
    [Serializable]
    public class PlanAkcjiDodatkowych
    {
        /// <summary>
        /// DataContractSerializer does not run this constructor, so a deserialized plan's Akcje
        /// comes from the payload alone.
        /// </summary>
        public PlanAkcjiDodatkowych()
        {
            Akcje = new Dictionary<string, List<AkcjaDodatkowa>>();
        }

        [DataMember]
        public Dictionary<string, List<AkcjaDodatkowa>> Akcje { get; set; }
    }

    [DataContract]
    [Serializable]
    public class UruchomUsluge : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }
    }

    [DataContract]
    [Serializable]
    public class ZakonczProces : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }
    }

    [DataContract]
    [Serializable]
    public class ZatrzymajUsluge : AkcjaDodatkowa
    {
        [DataMember]
        public string Nazwa { get; set; }

        [DataMember]
        public string NazwaProcesu { get; set; }
    }
}
