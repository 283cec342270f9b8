namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region ZamknijInstalacjeZwrotna (class)

    /// <summary>
    /// Zwrotny komunikat używany jako potwierdzenie prawidłowego sfinalizowania procesu instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ZamknijInstalacjeZwrotna : KomunikatZwrotnyProcesuInstalacji
    {
        // W tej chwili brak innych członków - wystarczyłby komunikat KomunikatZwrotnyProcesuInstalacji.
    }
    #endregion
}
