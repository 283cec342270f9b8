namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region PrzekazPlanInstalacji (class)

    /// <summary>
    /// Komunikat używany do przekazania obiektu z przygotowanym planem instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlanInstalacji : KomunikatProcesuInstalacji
    {
        #region Plan (property)

        /// <summary>
        /// Gets or sets 
        /// Plan instalacji przygotowany dla agenta.
        /// </summary>
        /// <value>
        /// Właściwość: Plan instalacji agenta.
        /// </value>
        [DataMember]
        public PlanInstalacjiAgenta Plan { get; set; }
        #endregion

    }
    #endregion
}
