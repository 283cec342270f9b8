namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;
    using Shared = UslugaAktualizacji;

    #region PrzekazAnkieteZwrotny (class)

    /// <summary>
    /// Komunikat <see cref="PrzekazAnkieteZwrotny"/> służy do przesłania wyników sprawdzania ograniczeń instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazAnkieteZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the wartosci ograniczen.
        /// </summary>
        /// <value>
        /// The wartosci ograniczen.
        /// </value>
        [DataMember]
        public Dictionary<String, String> WartosciOgraniczen { get; set; }

        /// <summary>
        /// Gets or sets the komponent.
        /// </summary>
        /// <value>
        /// The komponent.
        /// </value>
        [DataMember]
        public Shared.StrukturaWersjiSystemu.ObrazKomponentu ObrazKomponentu { get; set; }
    }
    #endregion
}
