/*
 * Keeps file entities and their version entities in two in-memory collections and stores them
 * through a typed DataSet in an XML file. The constructor resolves the file path and loads the
 * file, building entities from the DataSet rows. After that, changes flow the other way: adding to
 * a collection while its synchronization flag is on rebuilds the DataSet from Pliki, and
 * SaveChanges rebuilds it once more and writes the XML. Code that adds entities while reading from
 * the DataSet, or while rebuilding it, must switch the flag off first, or the rebuild re-enters
 * and clears tables that are still in use.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using _DaneInstalacjiModel = DaneInstalacji.Model;
namespace DaneInstalacji.Model
{
    public class DaneInstalcjiKontekstNowy
    {
        /// <summary>
        /// Holds one PlikSet row per file and WersjaPlikuSet rows linked to their file row; it is
        /// cleared and refilled on every synchronization, so it reflects only the last rebuild.
        /// </summary>
        private DaneInstalacjiDataSet dataSet;
        private ObjectSetEmulowany<DaneInstalacji.Encje.Plik> fPliki;
        private ObjectSetEmulowany<DaneInstalacji.Encje.WersjaPliku> fWersjePlikow;

        private string sciezkaDoPlikuDanych;

        public DaneInstalcjiKontekstNowy(string aSciezkaDoPlikuDanych = "Dane\\DaneInstalacjiKonfiguracja.xml", string domyslnyKontener = "nieistotne")
        {
            if (aSciezkaDoPlikuDanych == "Dane\\DaneInstalacjiKonfiguracja.xml")
            {
                System.Reflection.Assembly t = System.Reflection.Assembly.GetExecutingAssembly();
                // Strips the module file name from the assembly location to get its directory,
                // e.g. ...\bin\Model.dll with module Model.dll becomes ...\bin\, and the default
                // relative path is appended to that.
                string directory = t.Location.Replace(t.ManifestModule.Name, String.Empty);
                this.sciezkaDoPlikuDanych = System.IO.Path.Combine(directory, aSciezkaDoPlikuDanych);
            }
            else
            {
                this.sciezkaDoPlikuDanych = aSciezkaDoPlikuDanych;
            }
            // The DataSet and both collections must exist before Inicjalizuj runs, because it
            // fills all three from the file.
            dataSet = new DaneInstalacjiDataSet();
            fPliki = new ObjectSetEmulowany<DaneInstalacji.Encje.Plik>(this);
            fWersjePlikow = new ObjectSetEmulowany<DaneInstalacji.Encje.WersjaPliku>(this);
            Inicjalizuj();
        }

        public ObjectSetEmulowany<DaneInstalacji.Encje.Plik> Pliki
        {
            get { return fPliki; }
        }

        public ObjectSetEmulowany<DaneInstalacji.Encje.WersjaPliku> WersjePlikow
        {
            get { return fWersjePlikow; }
        }

        public void SaveChanges()
        {
            // Rebuilding before writing means that changes made through Remove, Clear or the
            // indexer, which do not synchronize on their own, also reach the file.
            this.SynchronizujDoDataSetu();
            dataSet.WriteXml(this.sciezkaDoPlikuDanych);            
        }

        /// <summary>
        /// Rebuilds both tables from Pliki. Versions come from each file's WersjePliku, so a
        /// version held only in WersjePlikow is not written. Example: a file a.dll with two
        /// versions gives one PlikSet row and two WersjaPlikuSet rows, each linked to the row found
        /// by the name a.dll.
        /// </summary>
        public void SynchronizujDoDataSetu()
        {
            // Version rows are cleared before file rows because each version row is linked to a
            // file row.
            dataSet.WersjaPlikuSet.Rows.Clear();
            dataSet.PlikSet.Rows.Clear();
            foreach (var item in Pliki)
            {
                // The file row is added before its versions because each version's parent row is
                // looked up by the name of its Plik.
                dataSet.PlikSet.AddPlikSetRow(item.Nazwa);
                if (item.WersjePliku != null)
                {
                    foreach (var wersjaPliku in item.WersjePliku)
                    {
                        dataSet.WersjaPlikuSet.AddWersjaPlikuSetRow(wersjaPliku.Wersja.Duza,
                            wersjaPliku.Wersja.Mala, wersjaPliku.Wersja.Kompilacja, wersjaPliku.Wersja.Poprawka,
                            wersjaPliku.GuidPliku, dataSet.PlikSet.FindByNazwa(wersjaPliku.Plik.Nazwa));
                        // A version reachable from a file but missing from WersjePlikow is added
                        // there with synchronization off. Otherwise Add would call this method
                        // again and clear and refill the tables while this loop is still adding
                        // rows.
                        if (!WersjePlikow.Contains(wersjaPliku))
                        {
                            WersjePlikow.CzySynchronizacjaDataSetuWlaczana = false;
                            WersjePlikow.Add(wersjaPliku);
                            WersjePlikow.CzySynchronizacjaDataSetuWlaczana = true;
                        }
                    }
                }
            }
        }

        private void Inicjalizuj()
        {
            try
            {
                // A missing data file leaves both collections empty, and
                // synchronization stays on; the next Add then writes an empty state into the
                // DataSet.
                dataSet.ReadXml(this.sciezkaDoPlikuDanych);
            }
            catch (Exception)
            {
                // A read error on a file that exists is rethrown; only an absent file counts as an
                // empty store.
                if (System.IO.File.Exists(this.sciezkaDoPlikuDanych))
                {
                    throw;
                }
                return;
            }
            // Synchronization is off while entities are built, because each Add would otherwise
            // rebuild the DataSet from half-filled collections and clear the PlikSet rows this
            // loop is enumerating.
            this.Pliki.CzySynchronizacjaDataSetuWlaczana = false;
            this.WersjePlikow.CzySynchronizacjaDataSetuWlaczana = false;

            foreach (DaneInstalacjiDataSet.PlikSetRow item in dataSet.PlikSet.Rows)
            {
                var plik = new DaneInstalacji.Encje.Plik();
                plik.Nazwa = item.Nazwa;
                var wersjePlikow = item.GetWersjaPlikuSetRows();
                // A file without version rows gets no list here, which is why
                // SynchronizujDoDataSetu checks WersjePliku for null.
                if (wersjePlikow.Length > 0)
                {
                    plik.WersjePliku = new List<DaneInstalacji.Encje.WersjaPliku>();
                    foreach (var wersjaPliku in wersjePlikow)
                    {
                        // Each version points back to its file and goes into both WersjePlikow and
                        // the file's own list; the file's list is what synchronization reads.
                        var w = new DaneInstalacji.Encje.WersjaPliku()
                        {
                            GuidPliku=wersjaPliku.GuidPliku,
                            Plik = plik,
                            Wersja =
                                new DaneInstalacji.Encje.Wersja(wersjaPliku.Wersja_Duza, wersjaPliku.Wersja_Mala,
                                    wersjaPliku.Wersja_Kompilacja, wersjaPliku.Wersja_Poprawka)
                        };
                        this.WersjePlikow.Add(w);
                        plik.WersjePliku.Add(w);
                    }

                }
                this.Pliki.Add(plik);
            }

            this.Pliki.CzySynchronizacjaDataSetuWlaczana = true;
            this.WersjePlikow.CzySynchronizacjaDataSetuWlaczana = true;
        }

        public void ExecuteStoreCommand(string aParam)
        {
            
        }
    }

    /// <summary>
    /// Wraps a List&lt;T&gt;, raises change notifications, and for some operations calls back to
    /// the owning context to rebuild its DataSet.
    /// </summary>
    public class ObjectSetEmulowany<T> : IList<T>, System.Collections.Specialized.INotifyCollectionChanged
    {



        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;


        private DaneInstalcjiKontekstNowy kontekst;
        private List<T> lista= new List<T>();
        public ObjectSetEmulowany(DaneInstalcjiKontekstNowy aKontekst)
        {
            this.kontekst = aKontekst;
            CzySynchronizacjaDataSetuWlaczana = true;
        }

        public void AddObject(T aObiekt)
        {
            this.Add(aObiekt);
        }
        public void DeleteObject(T aObiekt)
        {
            this.Remove(aObiekt);
        }

        /// <summary>
        /// Returns the same set; the argument is not used, so nothing extra is loaded.
        /// </summary>
        public ObjectSetEmulowany<T> Include(string aParam)
        {
            return this;
        }

        /// <summary>
        /// When false, Add skips the DataSet rebuild, while Insert and RemoveAt rebuild regardless.
        /// A new set starts with the flag on.
        /// </summary>
        public bool CzySynchronizacjaDataSetuWlaczana { get; set; }

        public void Add(T item)
        {
            // The item is stored before synchronizing, so a rebuild that reads this collection
            // includes it; the notification is raised last.
            lista.Add(item);
            if (CzySynchronizacjaDataSetuWlaczana)
            {
                kontekst.SynchronizujDoDataSetu();
            }
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item));
            }
        }


        public bool Remove(T item)
        {
            // The index is taken before removal so the notification can report it, e.g. removing y
            // from [x, y, z] reports index 1. If the item is absent, the notification is still
            // raised with index -1 and false is returned. Unlike RemoveAt, this does not rebuild
            // the DataSet.
            int index = this.lista.IndexOf(item);
            var czyUsunieto = lista.Remove(item);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, item, index));
            }
            return czyUsunieto;
        }

        public void Clear()
        {
            // Raises a Reset notification and does not rebuild the DataSet.
            lista.Clear();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }
        public int IndexOf(T item)
        {
            return lista.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            lista.Insert(index, item);
            kontekst.SynchronizujDoDataSetu();

            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item));
            }
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the notification can carry it; an out-of-range
            // index throws before the list changes.
            T item = lista[index];
            lista.RemoveAt(index);
            kontekst.SynchronizujDoDataSetu();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, item));
            }
        }

        public T this[int index]
        {
            get { return lista[index]; }
            set
            {
                // Raises Replace with the new and the old item; the DataSet is not rebuilt.
                T oldValue = lista[index];
                lista[index] = value;
                if (CollectionChanged != null)
                {
                    
                    CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, oldValue));
                }
            }
        }

        public bool Contains(T item)
        {
           return lista.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lista.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return lista.GetEnumerator();
        }

        /// <summary>
        /// Count is implemented explicitly, so it is reached only through an ICollection&lt;T&gt;
        /// or IList&lt;T&gt; reference.
        /// </summary>
        int System.Collections.Generic.ICollection<T>.Count
        {
            get { return lista.Count; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return lista.GetEnumerator();
        }
    }
}
