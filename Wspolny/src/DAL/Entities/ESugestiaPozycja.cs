namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Pozycje sugestii
    /// </summary>
    public class ESugestiaPozycja
    {
        /// <summary>
        /// Members are virtual for NHibernate proxies.
        /// </summary>
        public virtual int ID { get; set; }

        public virtual int IDPozycjiCentralny { get; set; }

        public virtual int IDFirm { get; set; }

        /// <summary>
        /// Id towaru lokalnego, jeœli null - to oznacza, ¿e sugestia jest dotyczy pozycji dla produktu nie wystêpuj¹cego w systemie lokalnym
        /// </summary>
        public virtual int? IDTowaruLokalny { get; set; }
        /// <summary>
        /// Id towaru centralnego, jeœli null to nie ma takiego towaru w bazie centralnej
        /// </summary>
        public virtual int? IDTowaruCentralny { get; set; }

        public virtual int IDPERS { get; set; }

        public virtual string BLOZ07 { get; set; }

        public virtual int Priorytet { get; set; }

        public virtual string TYPWS { get; set; }

        public virtual string INFOP { get; set; }

        public virtual int WSKUS { get; set; }

        public virtual int ID_OSU { get; set; }

        public virtual string INFOK { get; set; }

        /// <summary>
        /// Owning suggestion. It should be the one whose ListaPozycji contains this line.
        /// </summary>
        public virtual ESugestia Sugestia { get; set; }
    }
}
