namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;
    using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;

    #region PrzekazPlikZwrotny (class)

    /// <summary>
    /// Zwrotny komunikat używany jako odpowiedź na otrzymanie pliku z repozytorium.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlikZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
        // W tej chwili brak innych członków - wystarczyłby komunikat KomunikatZwrotnyProcesuInstalacji.
    }
    #endregion
}
