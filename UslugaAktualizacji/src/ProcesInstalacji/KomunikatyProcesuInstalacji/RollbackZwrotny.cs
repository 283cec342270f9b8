namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region RollbackZwrotny (class)

    /// <summary>
    /// Zwrotny komunikat używany jako odpowiedź na otrzymanie informacji o niepowodzeniu instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class RollbackZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
        // W tej chwili brak innych członków - wystarczyłby komunikat KomunikatZwrotnyProcesuInstalacji.
    }
    #endregion
}
