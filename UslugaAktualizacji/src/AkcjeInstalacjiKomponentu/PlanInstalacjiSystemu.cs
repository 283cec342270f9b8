namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

    /// <summary>
    /// Plan instalacji dla wybranego systemu.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PlanInstalacjiSystemu
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PlanInstalacjiSystemu"/> class.
        /// </summary>
        public PlanInstalacjiSystemu()
        {
            // Keys use the default case-sensitive string comparer, and adding a duplicate key with
            // Add throws.
            AkcjeInstalacjiKomponentow = new Dictionary<string, PlanInstalacjiKomponentu>();
        }

        [DataMember]
        public Dictionary<string, PlanInstalacjiKomponentu> AkcjeInstalacjiKomponentow { get; set; }

    }
}
