/*
 * Loads a list of version schemas from a binary-serialized stream and answers lookups by system
 * name. Wczytaj must run first, since the lookups use the list it fills. It closes the stream
 * afterwards, so a second call would read a closed stream.
 */
namespace UslugaAktualizacji.MetadanePlikow
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;

    public class RepozytoriumBinarneWersji : IMetadaneWersji
    {
        public List<SchematyWersji> fListaSchematow;

        public Stream Plik { get; set; }

        public RepozytoriumBinarneWersji(Stream plik)
        {
            Plik = plik;
        }

        public void Wczytaj()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            fListaSchematow = (List<SchematyWersji>)formatter.Deserialize(Plik);
            Plik.Close();
        }

        public SchematyWersji PobierzSchematyWersjiSystemu(string system)
        {
            // System names match case-insensitively, and the result is null when none matches.
            return fListaSchematow.FirstOrDefault(s => string.Compare(system, s.Nazwa, true) == 0);
        }

        public WersjaWewnetrzna PobierzOznaczenieNajnowszejWersji(string system)
        {
            WersjaWewnetrzna result = new WersjaWewnetrzna();
            SchematyWersji schematyWersji = fListaSchematow.FirstOrDefault(sw => string.Compare(sw.Nazwa, system, true) == 0);
            if (schematyWersji == null)
                return result;
            // The newest version is the highest Wersja in this ordering. When no schema or no
            // version is found, a default-constructed WersjaWewnetrzna is returned.
            InfoWersjiSystemu najnowszaWersja = schematyWersji.Wersje.OrderBy(w => w.Wersja).LastOrDefault();
            if (najnowszaWersja != null)
                result = najnowszaWersja.Wersja;
            return result;
        }
    }
}
