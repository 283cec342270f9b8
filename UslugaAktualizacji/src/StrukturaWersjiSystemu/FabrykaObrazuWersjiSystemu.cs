/*
 * Builds an image of a system at a requested version by replaying version schemas.
 * PobierzStruktureWersji converts the version string to an internal version, then walks each
 * system-version entry at or below it in ascending order. For each entry, components it does not
 * list are dropped, and each listed component is brought to its listed version by running that
 * version's actions through BudowniczyObrazuWersjiKomponentu. The result is therefore the
 * cumulative effect of all the applied entries.
 */
using System.Linq;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    public class FabrykaObrazuWersjiSystemu
    {
        private SchematyWersji fSchematyWersji;
        private KonwerterWersji fKonwerterWersji;

        public FabrykaObrazuWersjiSystemu(SchematyWersji schematyWersji)
        {
            fSchematyWersji = schematyWersji;
            fKonwerterWersji = new KonwerterWersji(fSchematyWersji);
        }

        public ObrazWersjiSystemu PobierzStruktureWersji(string wersja)
        {
            var konwerter = new KonwerterWersji(fSchematyWersji);

            WersjaWewnetrzna wersjaWewnetrzna;
            try
            {
                // Any exception from the conversion makes the whole call return null rather than
                // throw.
                wersjaWewnetrzna = konwerter.NaWersjeWewnetrzna("", wersja);
            }
            catch
            {
                return null;
            }

            var obrazWersji = new ObrazWersjiSystemu(fSchematyWersji.Nazwa)
            {
                Duza = wersjaWewnetrzna.Duza, 
                Mala = wersjaWewnetrzna.Mala, 
                Kompilacja = wersjaWewnetrzna.Kompilacja, 
                Poprawka = wersjaWewnetrzna.Poprawka
            };

            // Entries newer than the requested version are ignored; e.g. with entries 1, 2 and 3
            // and a request for 2, entry 1 is applied and then entry 2.
            var infoWersjiKomponentow = fSchematyWersji.Wersje.Where(w => wersjaWewnetrzna.CompareTo(w.Wersja) >= 0).OrderBy(w => w.Wersja);
            foreach (var infoWersjiKomponentu in infoWersjiKomponentow)
            {
                BudujObrazWersjiZeSchematuSystemu(obrazWersji, infoWersjiKomponentu);
            }

            return obrazWersji;
        }

        private void BudujObrazWersjiZeSchematuSystemu(ObrazWersjiSystemu wersjaSystemu, InfoWersjiSystemu infoWersjiSystemu)
        {
            // Names match case-insensitively; a component in the image but missing from this entry
            // is removed, so every entry must list each component that should survive.
            wersjaSystemu.Komponenty.RemoveAll(k => !infoWersjiSystemu.Komponenty.Any(kk => string.Compare(kk.Nazwa, k.Nazwa, true) == 0));
            foreach (var idKomponentu in infoWersjiSystemu.Komponenty)
            {
                ModyfikujObrazWersjiZeSchematuKomponentu(wersjaSystemu, idKomponentu);
            }
        }

        private void ModyfikujObrazWersjiZeSchematuKomponentu(ObrazWersjiSystemu wersjaSystemu, IdKomponentu idKomponentu)
        {
            // A component not yet in the image starts as an empty ObrazKomponentu holding a
            // default WersjaWewnetrzna.
            var wersjaKomponentuSystemu = wersjaSystemu.Komponenty.FirstOrDefault(k => string.Compare(k.Nazwa, idKomponentu.Nazwa, true) == 0);
            if (wersjaKomponentuSystemu == null)
            {
                wersjaKomponentuSystemu = new ObrazKomponentu() { Nazwa = idKomponentu.Nazwa };
                wersjaSystemu.Komponenty.Add(wersjaKomponentuSystemu);
            }
            var infoKomponentu = fSchematyWersji.Komponenty.FirstOrDefault(k => string.Compare(k.Nazwa, idKomponentu.Nazwa, true) == 0);
            if (infoKomponentu == null)
            {
                // This exception is not caught by PobierzStruktureWersji, so a listed component
                // without a schema aborts the whole build.
                throw new System.Exception(string.Format("Nie znaleziono schematu dla komponentu: {0}.", idKomponentu.Nazwa));
            }
            var infoWersjiKomponentu = infoKomponentu.Wersje.FirstOrDefault(w => w.Wersja == idKomponentu.Wersja);
            // A component already at the listed version is left alone, so the same component
            // version repeated in later entries has its actions run only once.
            if (infoWersjiKomponentu.Wersja == wersjaKomponentuSystemu.Wersja)
            {
                return;
            }

            // Actions run in ascending Kolejnosc, and the new version is recorded only after all
            // of them finish, so an exception partway leaves the old version on the image.
            var akcje = infoWersjiKomponentu.AkcjeInstalacji.AkcjeWlasciwe.OrderBy(a => a.Kolejnosc).ToList();
            var budowniczyObrazuKomponentu = new BudowniczyObrazuWersjiKomponentu(wersjaKomponentuSystemu, fSchematyWersji);
            budowniczyObrazuKomponentu.WykonajListe(akcje);
            wersjaKomponentuSystemu.Wersja = infoWersjiKomponentu.Wersja;
        }
    }
}
