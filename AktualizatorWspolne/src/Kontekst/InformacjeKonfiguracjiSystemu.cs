using System;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Written to and read back from an InformacjeWersjiSystemu element in the context XML.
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
