namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region SynchronizacjaOk (class)

    /// <summary>
    /// Komunikat używany do udzielenia zgody na zabicie procesu instalacji i jego ponowne uruchomienie.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SynchronizacjaOk : KomunikatProcesuInstalacji
    {
        // Nie zawiera dodatkowych członków, wystarczy informacja o rodzaju komunikatu.
    }
    #endregion
}
