namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Reprezentuje pozycjê cennika.
    /// </summary>
    public class ECennikPozycja
    {
        /// <summary>
        /// Jednoznaczny identyfikator w bazie KT.
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        /// Firma dla której prawid³owy jest wypromowany cennik.
        /// </summary>
        public virtual int IDFirm { get; set; }

        /// <summary>
        /// Cennik do którego nale¿y pozycja.
        /// </summary>
        public virtual ECennikNaglowek CennikNaglowek { get; set; }

        /// <summary>
        /// Wskazuje na towar w bazie KT.
        /// </summary>
        public virtual int? IdLokalneTowaru { get; set; }

        /// <summary>
        /// Jednoznaczny identyfikator towaru pochodz¹cy ze s³ownika CT.
        /// </summary>
        public virtual int? IdCentralneTowaru { get; set; }

        /// <summary>
        /// Jednoznaczny identyfikator pozycji code by system.
        /// </summary>
        public virtual int IdCentralnePozycji { get; set; }

        /// <summary>
        /// Numer kolejnej pozycji w ramach danego cennika. 
        /// Zawieraj¹cej preparaty, które mo¿na oznaczaæ lub wycofaæ z oznaczania.
        /// </summary>
        public virtual int NumerPozycji { get; set; }

        /// <summary>
        /// Wartoœæ przedstawiona na metce jako wartoœæ towaru.
        /// </summary>
        public virtual double CenaBrutto { get; set; }

        /// <summary>
        /// Wartoœæ 1 = w cenie, 2 = w iloœci
        /// </summary>
        public virtual int TypBonifikatySpecjalnej { get; set; }

        /// <summary>
        /// % lub iloœæ - wartoœæ generuj¹ca promocyjny koszt towaru oddzia³ywuj¹cy  jedynie na kolumnê  FKWTN w dokumencie KT.
        /// </summary>
        public virtual double? BonifikataSpecjalna { get; set; }

        /// <summary>
        /// Product code stored as text, as in the other entities.
        /// </summary>
        public virtual string BLOZ07 { get; set; }
    }
}
