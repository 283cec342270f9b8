using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Reprezentuje sugestiê
    /// </summary>

    //Plusy:
    // ujednolica definicjê sugestii u wszystkich systemów
    // upraszcza logikê przekszta³cania jednej definicji w kolejn¹ definicjê zgodn¹ z wymaganiami systemu
    // daje mo¿liwoœæ tworzenia definicji sugestii niezale¿nie przez u¿ytkownika u wszystkich systemów (centralny i lokalne KT)
    // nie ma problemu z mo¿liwoœci¹ wyst¹pienia takiego samego ID definicji sugestii w centrali i w lokalnym KT

    //Minusy:
    // sugestiê definiuje siê w centrali a nie lokalnie - utrudnia to nieco pracê u¿ytkowników KT i stwarza potrzebê odpowiedniej dystrybucji nowych definicji sugestii do KT

    public class ESugestia
    {
        /// <summary>
        /// Lists are created up front so a new suggestion can be filled without null checks.
        /// NHibernate replaces them on load.
        /// </summary>
        public ESugestia()
        {
            this.ListaPozycji = new List<ESugestiaPozycja>();
            this.ListaGrup = new List<ESugestiaGrupa>();
        }

        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual int ID_PAR { get; set; }

        public virtual int IDPERS { get; set; }

        /// <summary>
        /// Centralny=1, Lokalny=2
        /// 
        /// U¿ywane do identyfikacji komunikatów przychodz¹cych - eliminacja wiadomoœci od centrali wchodz¹cych do centrali
        /// </summary>
        public virtual int SystemZrodlowy { get; set; }

        /// <summary>
        /// Id sugestii utworzone w centrali
        /// 
        /// Do znajduwania definicji sugestii w bazie centralnej gdy nadejdzie komunikat z wykonan¹ sugesti¹ (u¿ywane tylko w Centraliw trybie WEDA)
        /// </summary>
        public virtual int IDCentralneSugestii { get; set; }

        public virtual string Nazwa { get; set; }

        public virtual int ID_OSU { get; set; }

        public virtual int WSKUS { get; set; }

        public virtual int Priorytet { get; set; }

        /// <summary>
        /// Both ends are nullable, so an active period may be unbounded on either side.
        /// </summary>
        public virtual DateTime? DataPoczatku { get; set; }



        public virtual DateTime? DataKonca { get; set; }

        /// <summary>
        /// Sequence in which suggestions are applied.
        /// </summary>
        public virtual int KolejnoscSugerowania { get; set; }



        /// <summary>
        /// Virtual child collections, lazy-loaded by NHibernate.
        /// </summary>
        public virtual IList<ESugestiaPozycja> ListaPozycji { get; set; }

        public virtual IList<ESugestiaGrupa> ListaGrup { get; set; }

        /// <summary>
        /// These three members are not virtual, unlike the rest of the class.
        /// </summary>
        public string WRREC { get; set; }
        public string WRUPR { get; set; }
        public int? IDPCKT { get; set; }

      
    }
}
