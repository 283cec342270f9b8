using System;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Read back only from an InformacjeWersjiSystemu element in the context XML, and never written
    /// by WriteXml.
    /// </summary>
    [Serializable]
    public class InformacjeKonfiguracjiSystemu
    {
        public String FolderMitaria { get; set; }
        public String FolderInstalacji { get; set; }
        public String NazwaPliku { get; set; }
        public String ElementGlowny { get; set; }
        public String ElementWersji { get; set; }
    }
}
