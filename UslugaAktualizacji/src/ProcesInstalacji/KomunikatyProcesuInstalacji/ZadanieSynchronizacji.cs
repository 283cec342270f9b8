namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region ZadanieSynchronizacji (class)

    /// <summary>
    /// Komunikat używany do synchronizacji - przesyłany ze strony klienta jest zatrzymywany do momentu synchronizacji z serwerem, dzięki czemu możliwa jest przerwa w trakcie instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ZadanieSynchronizacji : KomunikatProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the punkt spotkania.
        /// </summary>
        /// <value>
        /// The punkt spotkania.
        /// </value>
        [DataMember]
        public string PunktSpotkania { get; set; }
    }
    #endregion
}
