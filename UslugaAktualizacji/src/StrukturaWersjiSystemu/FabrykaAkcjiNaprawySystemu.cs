/*
 * Builds a whole-system repair plan. The reference system image for the same version as the
 * repaired one is produced from the version schemas, and components are matched by lower-cased
 * name. Each matched component gets its repair actions plus the start and end actions its schema
 * defines for the reference version. Components found only in the reference are repaired from an
 * empty image, so all their content is added, while a component found only on the repaired side
 * stops planning with an exception.
 */
using System;
using System.Linq;
using UslugaAktualizacji.StrukturaWersjiSystemu;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    /// <summary>
    /// Generuje plan naprawy systemu do wybranej wersji
    /// </summary>
    [Serializable]
    public class FabrykaAkcjiNaprawySystemu
    {
        /// <summary>
        /// Version schemas, used both to build the reference image and to find each component's
        /// start and end actions.
        /// </summary>
        SchematyWersji fSchematyWersji;

        /// <summary>
        /// Inicjalizuje fabrykę planów naprawy
        /// </summary>
        /// <param name="schematyWersji">Schematy wersji w oparciu o które będzie tworzony plan</param>
        public FabrykaAkcjiNaprawySystemu(SchematyWersji schematyWersji)
        {
            fSchematyWersji = schematyWersji;
        }
        /// <summary>
        /// Generuje plan naprawy systemu
        /// </summary>
        public AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu PobierzAkcjeNaprawy(ObrazWersjiSystemu naprawiany)
        {
            // Pobranie obrazu docelowego obrazu wersji systemu
            ObrazWersjiSystemu wzorcowa = (new FabrykaObrazuWersjiSystemu(fSchematyWersji)).PobierzStruktureWersji(naprawiany.Wersja.ToString());

            // Komponenty naprawianego systemu z odpowiadającymi im komponentami wzorcowymi
            var naprawianeZeWzorcami = from n in naprawiany.Komponenty
                                       join w in wzorcowa.Komponenty on n.Nazwa.ToLower() equals w.Nazwa.ToLower() into g
                                       from y in g.DefaultIfEmpty()
                                       select new { Nazwa = n.Nazwa.ToLower(), Naprawiany = n, Wzorcowy = y };

            // Komponenty wzorcowe z odpowiadającymi im komponentami naprawianego systemu
            var wzorcoweZNaprawianymi = from w in wzorcowa.Komponenty
                                        join n in naprawiany.Komponenty on w.Nazwa.ToLower() equals n.Nazwa.ToLower() into g
                                        from y in g.DefaultIfEmpty()
                                        select new { Nazwa = w.Nazwa.ToLower(), Naprawiany = y, Wzorcowy = w };

            AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu planNaprawy = new AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu();

            // Dodanie do planu naprawy dla systemu
            naprawianeZeWzorcami.Union(wzorcoweZNaprawianymi).ToList().ForEach(p =>
            {
                // The two left joins together act as a full outer join. Union collapses rows
                // present in both because anonymous types compare by property values, so a
                // component on both sides is planned once.
                if (p.Wzorcowy != null)
                {
                    // Plan entries are keyed by the lower-cased name, so 'App' and 'app' share one
                    // entry.
                    if (!planNaprawy.AkcjeInstalacjiKomponentow.Keys.Contains(p.Nazwa))
                        planNaprawy.AkcjeInstalacjiKomponentow[p.Nazwa] = new AkcjeInstalacjiKomponentu.PlanInstalacjiKomponentu();

                    AkcjeInstalacjiKomponentu.PlanInstalacjiKomponentu kp = planNaprawy.AkcjeInstalacjiKomponentow[p.Nazwa];
                    FabrykaAkcjiNaprawyKomponentu fabrykaNaprawyKomponentu = new FabrykaAkcjiNaprawyKomponentu(p.Wzorcowy);
                    // A component missing from the repaired system is repaired from an empty image
                    // carrying its name, so every reference entry becomes an addition.
                    kp.AkcjeWlasciwe = fabrykaNaprawyKomponentu.PobierzAkcjeNaprawy(p.Naprawiany ?? new ObrazKomponentu() { Nazwa = p.Nazwa });

                    // Start and end actions come from the schema component with the same
                    // lower-cased name, in the version equal to the reference component's Wersja.
                    var akcjeKomponentu = (from swk in fSchematyWersji.Komponenty
                                           where swk.Nazwa.ToLower() == p.Nazwa
                                           select swk).FirstOrDefault();
                    var akcjeInstalacji = (from wk in akcjeKomponentu.Wersje
                                           where wk.Wersja == p.Wzorcowy.Wersja
                                           select wk).FirstOrDefault();
                    planNaprawy.AkcjeInstalacjiKomponentow[p.Nazwa].AkcjePoczatkowe = akcjeInstalacji.AkcjeInstalacji.AkcjeWstepne;
                    planNaprawy.AkcjeInstalacjiKomponentow[p.Nazwa].AkcjeKoncowe = akcjeInstalacji.AkcjeInstalacji.AkcjeKoncowe;
                }
                else
                    throw new Exception(string.Format("Próba naprawy komponentu bez zdefiniowanego schematu: \"{0}\".", p.Nazwa));
            });

            return planNaprawy;
        }
    }
}
