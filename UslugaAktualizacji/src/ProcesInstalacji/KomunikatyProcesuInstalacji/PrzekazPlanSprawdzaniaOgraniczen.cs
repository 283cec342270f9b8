namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;
    using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

    #region PrzekazPlanSprawdzaniaOgraniczen (class)

    /// <summary>
    /// DataMember works on private members too, so AkcjeOgraniczen is still serialized with the
    /// message.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlanSprawdzaniaOgraniczen : KomunikatZwrotnyProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the akcje ograniczen.
        /// </summary>
        /// <value>
        /// The akcje ograniczen.
        /// </value>
        [DataMember]
        private PlanInstalacjiSystemu AkcjeOgraniczen { get; set; }
    }
    #endregion
}
