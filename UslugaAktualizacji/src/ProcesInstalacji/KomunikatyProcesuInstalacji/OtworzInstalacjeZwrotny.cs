namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region OtworzInstalacjeZwrotny (class)

    /// <summary>
    /// Komunikat używany po zakończeniu przygotowań do instalacji (poprawne otwarcie instalacji).
    /// </summary>
    [DataContract]
    [Serializable]
    public class OtworzInstalacjeZwrotny : KomunikatZwrotnyProcesuInstalacji
    {
        #region BiezacaWersja (property)

        /// <summary>
        /// Gets or sets 
        /// Wersja (na podstawie której został wygenerowany plan), od której zaczynamy aktualizację.
        /// </summary>
        /// <value>
        /// Wersja, od której zaczynamy aktualizację.
        /// </value>
        [DataMember]
        public string BiezacaWersja { get; set; }
        #endregion

    }
    #endregion
}
