namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

    #region PrzekazAnkiete (class)

    /// <summary>
    /// Komunikat <see cref="PrzekazAnkiete"/> służy to przesłania ankiety agenta komunikatu do sprawdzenia ograniczeń instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazAnkiete : KomunikatProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the moduly sprawdzania ograniczen.
        /// </summary>
        /// <value>
        /// The moduly sprawdzania ograniczen.
        /// </value>
        [DataMember]
        public Dictionary<IdPlikuRepo, String> ModulySprawdzaniaOgraniczen { get; set; }

        /// <summary>
        /// Elements are declared as the abstract base. The data contract serializer resolves
        /// concrete actions only through the KnownType list on AkcjaInstalacjiKomponentu, so a new
        /// action type must be added there.
        /// </summary>
        [DataMember]
        public List<AkcjaInstalacjiKomponentu> PlanSprawdzaniaOgraniczen { get; set; }

        /// <summary>
        /// Gets or sets the komponent.
        /// </summary>
        /// <value>
        /// The komponent.
        /// </value>
        [DataMember]
        public UslugaAktualizacji.StrukturaWersjiSystemu.ObrazKomponentu ObrazKomponentu { get; set; }
    }
    #endregion
}
