namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region PrzekazPlanInstalacjiZwrotny (class)

    /// <summary>
    /// Zwrotny komunikat używany jako odpowiedź na otrzymanie obiektu z planem instalacji.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlanInstalacjiZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
    }
    #endregion
}
