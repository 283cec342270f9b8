namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    #region PrzekazPlanSprawdzaniaOgraniczenZwrotny (class)

    /// <summary>
    /// Komunikat <see cref="PrzekazPlanSprawdzaniaOgraniczenZwrotny"/> służy do przesłania wyników sprawdzania ograniczeń instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlanSprawdzaniaOgraniczenZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the wartosci ograniczen.
        /// </summary>
        /// <value>
        /// The wartosci ograniczen.
        /// </value>
        [DataMember]
        public Dictionary<String, String> WartosciOgraniczen { get; set; }
    }
    #endregion
}
