namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region ZakonczonoPomyslnie (class)

    /// <summary>
    /// Komunikat oznaczający zakończenie instalacji ze skutkiem pozytywnym.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ZakonczonoPomyslnie : KomunikatProcesuInstalacji
    {
        // Nie zawiera dodatkowych członków, wystarczy informacja o rodzaju komunikatu.
    }
    #endregion
}
