/*
 * Identifies a repository file by name and version text; CompareTo only tells equal from not
 * equal.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
    [Serializable]
    [DataContract]
    public class IdPlikuRepo : IComparable
    {
        #region Properties

        [XmlAttribute("Nazwa")]
        [DataMember]
        public string Nazwa { get; set; }

        [DataMember]
        public string Wersja { get; set; }

        #endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			IdPlikuRepo tmp = obj as IdPlikuRepo;

			if (tmp == null)
				return 0;

			// Names compare case-sensitively and versions compare after ZeStringa, so any
			// difference gives 1, while a non-IdPlikuRepo argument gives 0.
			if (this.Nazwa != tmp.Nazwa || WersjaWewnetrzna.ZeStringa(this.Wersja)
				!= WersjaWewnetrzna.ZeStringa(tmp.Wersja))
				return 1;
			return 0;
		}
		#endregion
	}
}
