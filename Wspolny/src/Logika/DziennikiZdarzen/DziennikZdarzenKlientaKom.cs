/*
 * Configures the client log from ManagerKonfiguracji. Every writer gets the same level, then the
 * GUI writer gets its own panel level, and each sink is switched on or off by its flag.
 */
using System;
using Wspolny.Logika.Konfiguracja;

namespace Wspolny.Logika.DziennikiZdarzen
{
	/// <summary>
	/// Client log that also writes to the Windows event log under the source "CyleRio Klient".
	/// </summary>
	public class DziennikZdarzenKlientaKom : DziennikZdarzen
	{
		public DziennikZdarzenKlientaKom()
            : base()
        {
            // It is added after the base writers, so it also receives level changes from
            // UstawPoziomLogowaniaDlaWszystkich.
            ZapisywaczDziennikWin = new ZapisywaczDZDziennikWin("CyleRio Klient");
            fListaZapisywaczy.Add(ZapisywaczDziennikWin);
		}

		public override TypyLogu DajTypLogu()
		{
			return TypyLogu.KlientaKom;
		}

		public override void ZapiszKonfiguracje()
        {
        }

        public override void OdczytajKonfiguracje()
        {
			ManagerKonfiguracji mk = ManagerKonfiguracji.DajInstancje();

            mk.OdczytajKonfiguracje(true);

			// All values are parsed before any writer changes, so an unknown level code or a flag
			// that Boolean.Parse rejects throws and leaves the writers as they were.
			PoziomyLogowania lPoziomLogPanelu = DziennikZdarzen.KonwertujStringPL(mk.KonfigUsluga.PoziomLogPanelAdmin);
			PoziomyLogowania lPoziomLog = DziennikZdarzen.KonwertujStringPL(mk.KonfigUsluga.PoziomLogDziennik);
            string lPlikTekst = mk.KonfigUsluga.SciezkaPlikTekst;
            string lPlikXML = mk.KonfigUsluga.SciezkaPlikXML;
			bool lWlaczLogTekst = Boolean.Parse(mk.KonfigUsluga.WlaczLogPlikTekst);
			bool lWlaczLogXML = Boolean.Parse(mk.KonfigUsluga.WlaczLogPlikXML);
			bool lWlaczLogDziennikWindows = Boolean.Parse(mk.KonfigUsluga.WlaczLogPlikDziennikWin);

			UstawPoziomLogowaniaDlaWszystkich(lPoziomLog);

            if (lWlaczLogTekst)
				ZapisywaczTekstowy.Wlacz(lPlikTekst);
            else
                ZapisywaczTekstowy.Wylacz();

			if (lWlaczLogXML)
				ZapisywaczXML.Wlacz(lPlikXML);
            else
                ZapisywaczXML.Wylacz();

			if (lWlaczLogDziennikWindows)
                ZapisywaczDziennikWin.Wlacz();
            else
                ZapisywaczDziennikWin.Wylacz();

			// The GUI writer is always enabled, and its level is set after the shared one so the
			// panel level is not overwritten.
			ZapisywaczKlientKomGUI.Wlacz();
			ZapisywaczKlientKomGUI.PoziomLogowania = lPoziomLogPanelu;
		}
	}
}
