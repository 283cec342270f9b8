namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Reprezentuje akcjê promocji - pozycjê promocji.
    /// </summary>
    public class EAkcjaPromocji
    {
        /// <summary>
        /// Members are virtual for NHibernate proxies.
        /// </summary>
        public virtual int ID { get; set; }

        public virtual int IDFirm { get; set; }

        /// <summary>
        /// Owning promotion, held as an object reference rather than an id.
        /// </summary>
        public virtual EPromocja Promocja { get; set; }

        public virtual int IDCentralneAkcji { get; set; }

        /// <summary>
        /// Rodzaj akcji promocji
        /// </summary>
        public virtual int RodzajAkcji { get; set; }

        public virtual string TekstKomunikatu { get; set; }

        public virtual double WartoscPodstawowa { get; set; }

        /// <summary>
        /// - w promocji typu "Cecha+Zestaw" opcje jest postaci "ID towarowymagajacego1,ID towarowymagajacego2" lub "NazwaCN1,NazwaCN2"
        /// </summary>
        public virtual string Opcje { get; set; }

        public virtual double WartoscDodatkowa { get; set; }

        /// <summary>
        /// Jeœli nie istnieje dodatkowa drugi wartoœæ to rodzaj akcji = 0
        /// </summary>
        public virtual double? WartoscDodatkowa2 { get; set; }

        /// <summary>
        /// Optional price list link; null when the action has no price list.
        /// </summary>
        public virtual int? IDCennika { get; set; }

        /// <summary>
        /// Raw binary payload, which may be null.
        /// </summary>
        public virtual byte[] DaneBinarne { get; set; }
    }
}
