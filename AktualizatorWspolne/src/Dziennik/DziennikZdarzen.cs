/*
 * Fans each log event out to a list of writers, calling only those that report themselves active.
 * The constructor creates the file writer for the folder holding the executing assembly, deletes
 * old log files there and registers the writer. That writer stays off until it is switched on, so
 * events logged before then are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AktualizatorWspolne.Dziennik
{
    public abstract class DziennikZdarzen
    {
        #region Deklaracje pól
        /// <summary>
        /// Protected so that derived logs can register further writers; Dodaj walks it in the order
        /// writers were added.
        /// </summary>
        protected List<ZapisDziennika> fListaRejestratorow;
        #endregion
        #region Deklaracja właściwości
        public ZapisDziennikaPlik RejestratorPlik { get; protected set; }
        #endregion
        #region Constructors

        public DziennikZdarzen()
        {
            fListaRejestratorow = new List<ZapisDziennika>();

            // The local path of the CodeBase, so logs go next to the assembly.
            var folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            RejestratorPlik = new ZapisDziennikaPlik(folder);
            RejestratorPlik.WyczyscStarszePliki(folder);
            fListaRejestratorow.Add(RejestratorPlik);
        }
        #endregion

        #region Metody

        public void Dodaj(ETypZdarzenia typ, Int32 id, String komunikat, String opis = null)
        {
            var zdarzenie = new ZdarzenieDziennika()
            {
                DataZdarzenia = DateTime.Now,
                Typ = typ,
                IdZdarzenia = id,
                Komunikat = komunikat,
                Opis = opis
            };
            foreach (ZapisDziennika rejestrator in fListaRejestratorow)
            {
                if (rejestrator.CzyAktywny()) rejestrator.Dodaj(zdarzenie);
            }
        }

        #endregion
    }
}
