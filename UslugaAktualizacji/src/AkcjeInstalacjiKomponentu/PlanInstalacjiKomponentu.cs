namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

    /// <summary>
    /// Plan instalacji dla wybranego komponentu.
    /// </summary>
    [Serializable]
    public class PlanInstalacjiKomponentu
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PlanInstalacjiKomponentu"/> class.
        /// </summary>
        public PlanInstalacjiKomponentu()
        {
            // All three lists start empty, so a new plan can be filled with Add straight away. The
            // public setters can still replace any list with null.
            AkcjePoczatkowe = new List<AkcjaDodatkowa>();
            AkcjeWlasciwe = new List<AkcjaInstalacjiKomponentu>();
            AkcjeKoncowe = new List<AkcjaDodatkowa>();
        }

        public List<AkcjaDodatkowa> AkcjePoczatkowe { get; set; }

        public List<AkcjaInstalacjiKomponentu> AkcjeWlasciwe { get; set; }

        public List<AkcjaDodatkowa> AkcjeKoncowe { get; set; }
    }
}
