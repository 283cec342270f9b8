namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region ZamknijInstalacje (class)

    /// <summary>
    /// Komunikat oznaczający potwierdzenie prawidłowego sfinalizowania procesu instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ZamknijInstalacje : KomunikatProcesuInstalacji
    {
        // Nie zawiera dodatkowych członków, wystarczy informacja o rodzaju komunikatu.
    }
    #endregion
}
