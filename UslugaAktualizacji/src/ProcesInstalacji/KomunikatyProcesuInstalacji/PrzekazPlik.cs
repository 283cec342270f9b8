namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    using System;
    using System.Runtime.Serialization;

    #region PrzekazPlik (class)

    /// <summary>
    /// Komunikat służący do przekazania obiektu przechowującego plik repozytorium.
    /// </summary>
    [DataContract]
    [Serializable]
    public class PrzekazPlik : KomunikatProcesuInstalacji
    {
        /// <summary>
        /// Gets or sets the file's name.
        /// </summary>
        /// <value>
        /// The name of the plik.
        /// </value>
        [DataMember]
        public string NazwaPliku { get; set; }

        /// <summary>
        /// Gets or sets the version of a file.
        /// </summary>
        /// <value>
        /// The wersja pliku.
        /// </value>
        [DataMember]
        public WersjaWewnetrzna WersjaPliku { get; set; }

        /// <summary>
        /// Gets or sets the path to a temporary directory with a file.
        /// </summary>
        /// <value>
        /// The sciezka do pliku.
        /// </value>
        [DataMember]
        public string SciezkaDoPliku { get; set; }
    }
    #endregion
}
