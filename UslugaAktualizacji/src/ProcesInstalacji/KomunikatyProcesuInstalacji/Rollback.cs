namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region Rollback (class)

    /// <summary>
    /// Komunikat używany do przekazania informacji, że instalacja nie powiodła się i należy wycofać zmiany.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Rollback : KomunikatProcesuInstalacji
    {
        // Nie zawiera dodatkowych członków, wystarczy informacja o rodzaju komunikatu.
    }
    #endregion
}
