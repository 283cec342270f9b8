namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region Porazka (class)

    /// <summary>
    /// Komunikat oznaczający wystąpienie krytycznego błędu podczas instalacji.
    /// Sygnalizuje zakończenie procesu instalacji porażką.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Porazka : KomunikatProcesuInstalacji
    {
        // Nie zawiera dodatkowych członków, wystarczy informacja o rodzaju komunikatu.
    }
    #endregion
}
