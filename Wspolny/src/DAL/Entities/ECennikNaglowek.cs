using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Reprezentuje cennik bêd¹cy wynikiem wykonania algorytmu tworzenia cennika.
    /// </summary>
    public class ECennikNaglowek
    {
        /// <summary>
        /// Positions list exists from construction so a freshly generated price list can be filled
        /// before saving.
        /// </summary>
        public ECennikNaglowek()
        {
            this.ListaPozycjeCennika = new List<ECennikPozycja>();
        }

        /// <summary>
        /// Pozycje cennika.
        /// </summary>
        public virtual IList<ECennikPozycja> ListaPozycjeCennika { get; set; }

        /// <summary>
        /// Jednoznaczny identyfikator w bazie KT.
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        /// Firma dla której prawid³owy jest wypromowany cennik.
        /// </summary>
        public virtual int IDFirm { get; set; }

        /// <summary>
        /// Przydzielony zestaw promocji.
        /// </summary>
        public virtual int IDPers { get; set; }

        /// <summary>
        /// Nazwa cennika nadawana ci¹gowi definicji przez u¿ytkownika.
        /// </summary>
        public virtual string Nazwa { get; set; }

        /// <summary>
        /// Opcjonalne parametry wyznaczaj¹ce przedzia³ aktywnoœci cennika (wiarygodny je¿eli cennik jest zapamiêtany w bazie KT).
        /// </summary>
        public virtual DateTime? DataPoczatku { get; set; }
        /// <summary>
        /// Both bounds are nullable. They are meaningful only once the price list is stored.
        /// </summary>
        public virtual DateTime? DataKonca { get; set; }

        /// <summary>
        /// Jednoznaczny identyfikator systemu, który wyprodukowa³ cennik, u¿ywany w komunikacji z bazami centralnymi.
        /// </summary>
        public virtual int IdentyfikatorSystemu { get; set; }

        /// <summary>
        /// Identyfikator cennika nadany przez CT - u¿ywane w komunikacji z bazami centralnymi.
        /// </summary>
        public virtual int IDCennikaCentralny { get; set; }

        /// <summary>
        /// 1 = aktywny, 2 = nieaktywny
        /// </summary>
        public virtual int CzyAktywny { get; set; }

        /// <summary>
        /// Dok³adna informacja o dacie i godzinie.
        /// </summary>
        public virtual DateTime DataUtworzenia { get; set; }

        /// <summary>
        /// Non-nullable, so it must be set before saving, together with DataUtworzenia.
        /// </summary>
        public virtual DateTime DataModyfikacji { get; set; }

        /// <summary>
        /// 1 = tak, 2 = nie
        /// </summary>
        public virtual int CzyCennikZBonifikatami { get; set; }

        /// <summary>
        /// Pole u¿ywane u central do okreœlania, czy cennika jeszcze aktywuær = 1 (jego wp³yw na promocje) -> po wszytykich aktywujacych akcjach = 2.
        /// </summary>
        public virtual int WSKUS { get; set; }


        //Data i godzina aktualizacji cennika
        public virtual DateTime DataGodzAktualizacji { get; set; }
    }
}
