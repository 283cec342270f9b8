using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Zestaw akcji wykonywanych przy instalacji lub dezinstalacji komponentu.
	/// </summary>
	[Serializable]
	[DataContract]
	public class ZestawAkcjiInstalacjiKomponentu
	{
		#region Constructor

		/// <summary>
		/// All three lists start empty rather than null, so callers can add or iterate without null
		/// checks. The intended run order is AkcjeWstepne, then AkcjeWlasciwe, then AkcjeKoncowe.
		/// </summary>
		public ZestawAkcjiInstalacjiKomponentu()
		{
			AkcjeWstepne = new List<AkcjeInstalacjiKomponentu.AkcjeDodatkowe.AkcjaDodatkowa>();
			AkcjeWlasciwe = new List<AkcjeInstalacjiKomponentu.AkcjaInstalacjiKomponentu>();
			AkcjeKoncowe = new List<AkcjeInstalacjiKomponentu.AkcjeDodatkowe.AkcjaDodatkowa>();
		}
		#endregion
		#region Properties

		/// <summary>
		/// Akcje wykonywane przed akcjami wlasciwymi.
		/// </summary>
		[DataMember]
		public List<AkcjeInstalacjiKomponentu.AkcjeDodatkowe.AkcjaDodatkowa> AkcjeWstepne { get; set; }

		/// <summary>
		/// Akcje wlasciwe.
		/// </summary>
		[DataMember]
		public List<AkcjeInstalacjiKomponentu.AkcjaInstalacjiKomponentu> AkcjeWlasciwe { get; set; }

		/// <summary>
		/// Akcje wykonywane po akcjach wlasciwych.
		/// </summary>
		[DataMember]
		public List<AkcjeInstalacjiKomponentu.AkcjeDodatkowe.AkcjaDodatkowa> AkcjeKoncowe { get; set; }

		#endregion
	}
}
