/*
 * Builds a typed two-table DataSet in code. PlikSet is keyed by its string Nazwa column.
 * WersjaPlikuSet holds four int version parts, a GuidPliku and a Plik_Nazwa column, tied to the
 * parent by the relation PlikSet_WersjaPlikuSet. Each table overrides GetRowType and
 * NewRowFromBuilder so that NewRow returns its own row class, which lets the Add methods and
 * accessors cast the rows they get. A file row has to be added before any version row that names
 * it, because the relation checks child values against the parent key.
 */
using System;
using System.Data;

namespace DaneInstalacji.Model
{
    /// <summary>
    /// Typowany DataSet danych instalacji: pliki (PlikSet, klucz Nazwa) i ich wersje (WersjaPlikuSet).
    /// Zapisywany i czytany jako XML przez DaneInstalcjiKontekstNowy.
    /// </summary>
    public class DaneInstalacjiDataSet : DataSet
    {
        public DaneInstalacjiDataSet()
        {
            DataSetName = "DaneInstalacjiDataSet";
            PlikSet = new PlikSetDataTable();
            WersjaPlikuSet = new WersjaPlikuSetDataTable();
            Tables.Add(PlikSet);
            Tables.Add(WersjaPlikuSet);
            // GetWersjaPlikuSetRows looks this relation up again by name, so the two strings must
            // stay equal. Adding the relation also makes Nazwa unique and turns Plik_Nazwa into a
            // foreign key, so a version row naming an absent file is refused.
            Relations.Add("PlikSet_WersjaPlikuSet", PlikSet.NazwaColumn, WersjaPlikuSet.Plik_NazwaColumn);
        }

        public PlikSetDataTable PlikSet { get; private set; }

        public WersjaPlikuSetDataTable WersjaPlikuSet { get; private set; }

        public class PlikSetDataTable : DataTable
        {
            public PlikSetDataTable() : base("PlikSet")
            {
                NazwaColumn = Columns.Add("Nazwa", typeof(string));
                // Making Nazwa the primary key is what lets FindByNazwa use Rows.Find. Adding a
                // second row with the same name throws ConstraintException.
                PrimaryKey = new[] { NazwaColumn };
            }

            public DataColumn NazwaColumn { get; private set; }

            public PlikSetRow AddPlikSetRow(string nazwa)
            {
                PlikSetRow row = (PlikSetRow)NewRow();
                row.Nazwa = nazwa;
                Rows.Add(row);
                return row;
            }

            public PlikSetRow FindByNazwa(string nazwa)
            {
                // Returns null when no row has this name.
                return (PlikSetRow)Rows.Find(nazwa);
            }

            /// <summary>
            /// Together with NewRowFromBuilder this makes NewRow create PlikSetRow instances;
            /// without both, the casts in AddPlikSetRow and FindByNazwa would fail.
            /// </summary>
            protected override Type GetRowType() { return typeof(PlikSetRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PlikSetRow(builder); }
        }

        public class WersjaPlikuSetDataTable : DataTable
        {
            public WersjaPlikuSetDataTable() : base("WersjaPlikuSet")
            {
                // These four columns come first, in this order, because AddWersjaPlikuSetRow fills
                // the row by position.
                foreach (string nazwa in new[] { "Wersja_Duza", "Wersja_Mala", "Wersja_Kompilacja", "Wersja_Poprawka" })
                    Columns.Add(nazwa, typeof(int));
                Columns.Add("GuidPliku", typeof(Guid));
                Plik_NazwaColumn = Columns.Add("Plik_Nazwa", typeof(string));
            }

            public DataColumn Plik_NazwaColumn { get; private set; }

            public WersjaPlikuSetRow AddWersjaPlikuSetRow(int duza, int mala, int kompilacja, int poprawka, Guid guidPliku, PlikSetRow plik)
            {
                WersjaPlikuSetRow row = (WersjaPlikuSetRow)NewRow();
                // ItemArray assigns by column position, so the values follow the order the
                // constructor added the columns. A null plik passes null for Plik_Nazwa instead of
                // a file name.
                row.ItemArray = new object[] { duza, mala, kompilacja, poprawka, guidPliku, plik == null ? null : plik.Nazwa };
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType() { return typeof(WersjaPlikuSetRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WersjaPlikuSetRow(builder); }
        }

        public class PlikSetRow : DataRow
        {
            internal PlikSetRow(DataRowBuilder builder) : base(builder) { }

            public string Nazwa
            {
                get { return (string)this["Nazwa"]; }
                set { this["Nazwa"] = value; }
            }

            public WersjaPlikuSetRow[] GetWersjaPlikuSetRows()
            {
                // The cast works because GetChildRows builds an array of the child table's row
                // type, taken from GetRowType. A file with no versions gives an empty array.
                return (WersjaPlikuSetRow[])GetChildRows(Table.ChildRelations["PlikSet_WersjaPlikuSet"]);
            }
        }

        public class WersjaPlikuSetRow : DataRow
        {
            internal WersjaPlikuSetRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These getters cast directly, so reading a column that holds DBNull throws
            /// InvalidCastException.
            /// </summary>
            public int Wersja_Duza { get { return (int)this["Wersja_Duza"]; } }

            public int Wersja_Mala { get { return (int)this["Wersja_Mala"]; } }

            public int Wersja_Kompilacja { get { return (int)this["Wersja_Kompilacja"]; } }

            public int Wersja_Poprawka { get { return (int)this["Wersja_Poprawka"]; } }

            public Guid GuidPliku { get { return (Guid)this["GuidPliku"]; } }
        }
    }
}
