/*
 * Assembles a file delivered in fixed-size numbered partitions. PobierzZadanie hands out
 * ZadaniePartycjiPliku requests. DodajPartycje validates each returned PartycjaPliku by id, length
 * and number, stores it and raises PartycjaDodana. PobierzScalony joins the data. With a known
 * size the missing numbers are precomputed and may arrive in any order; with an unknown size they
 * must come in sequence until one carries the end-of-file flag.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace UslugaAktualizacji.SerwerPlikow
{
	public class ZdarzenieDodaniaPartycjiEventArgs : EventArgs
	{
		public ZdarzenieDodaniaPartycjiEventArgs(PartycjonowanyPlik plik, PartycjaPliku partycja)
		{
			Plik = plik;
			Partycja = partycja;
		}

		public PartycjonowanyPlik Plik { get; private set; }

		public PartycjaPliku Partycja { get; private set; }
	}

	[System.Serializable]
	[DataContract]
	public class PartycjaPliku
	{
		public PartycjaPliku(Guid idPliku, string nazwaPliku, string wersjaPliku, long numerPartycji, bool czyZawieraEOF = false)
		{
			IdPliku = idPliku;
			NazwaPliku = nazwaPliku;
			WersjaPliku = wersjaPliku;
			NumerPartycji = numerPartycji;
			CzyZawieraEOF = czyZawieraEOF;
		}

		[DataMember]
		public Guid IdPliku
		{
			get;
			private set;
		}

		[DataMember]
		public string NazwaPliku
		{
			get;
			private set;
		}

		[DataMember]
		public string WersjaPliku
		{
			get;
			private set;
		}

		[DataMember]
		public long NumerPartycji
		{
			get;
			private set;
		}

		[DataMember]
		public bool CzyZawieraEOF
		{
			get;
			private set;
		}

		/// <summary>
		/// Must hold exactly the owning file's RozmiarPartycji bytes unless CzyZawieraEOF is set,
		/// as DodajPartycje checks.
		/// </summary>
		[DataMember]
		public byte[] Dane { get; set; }
	}

	[System.Serializable]
	[DataContract]
	public class PartycjonowanyPlik
	{
		public event ZdarzenieDodaniaPartycji PartycjaDodana;

		[DataMember]
		private Guid fId;

		[DataMember]
		private long? fRozmiarPliku;

		[DataMember]
		private bool fKompletny;

		/// <summary>
		/// Next expected partition number when the file size is unknown. It advances once per
		/// accepted partition and is the number PobierzZadanie requests in that mode.
		/// </summary>
		[DataMember]
		private long fBiezacaPartycja;
		/// <summary>
		/// Neither field is a data member, so a file loaded by WczytajZPliku has both null until
		/// SchematyWersji is set. The converter is built lazily on the first DodajPartycje.
		/// </summary>
		private KonwerterWersji fKonwerterWersji;

		private SchematyWersji fSchematyWersji;

		[DataMember]
		public string System { get; private set; }

		[DataMember]
		public string Nazwa { get; private set; }

		[DataMember]
		public string Wersja { get; private set; }

		[DataMember]
		public long RozmiarPartycji { get; private set; }

		[DataMember]
		List<PartycjaPliku> fPartycje = new List<PartycjaPliku>();

		/// <summary>
		/// Partition numbers still missing. The list is filled only when the file size is known,
		/// and PobierzZadanie reorders it.
		/// </summary>
		[DataMember]
		List<long> fPartycjeDoPobrania = new List<long>();

		public PartycjonowanyPlik(string system, string nazwa, string wersja, long rozmiarPartycji = 2048, long? rozmiarPliku = null)
		{
			fId = Guid.NewGuid();
			this.System = system;
			Nazwa = nazwa;
			Wersja = wersja;
			RozmiarPartycji = rozmiarPartycji;
			fRozmiarPliku = rozmiarPliku;

			fBiezacaPartycja = 0;

			if (rozmiarPliku != null)
			{
				// Ceiling division: a 5000-byte file with 2048-byte partitions gives 2 + 1 = 3
				// partitions (0, 1, 2), while a 4096-byte file gives exactly 2.
				for (long i = 0; i < rozmiarPliku / rozmiarPartycji + (rozmiarPliku % rozmiarPartycji == 0 ? 0 : 1); i++)
				{
					fPartycjeDoPobrania.Add(i);
				}
			}
		}

		public long RozmiarPliku
		{
			get
			{
				return fRozmiarPliku == null ? -1 : fRozmiarPliku.Value;
			}
			private set
			{
				fRozmiarPliku = value;
			}
		}

		public SchematyWersji SchematyWersji
		{
			get { return fSchematyWersji; }
			set { fSchematyWersji = value; }
		}

		public bool CzyKompletny
		{
			get
			{
				// With an unknown size the file is complete once an EOF partition was accepted;
				// with a known size, once no partition number is pending.
				return (fRozmiarPliku == null && fKompletny) || (fRozmiarPliku != null && !(fPartycjeDoPobrania.Count > 0));
			}
		}

		public bool CzyPosiadaPartycje(long numerPartycji)
		{
			return fPartycje.Any(p => p.NumerPartycji == numerPartycji);
		}

		public void DodajPartycje(PartycjaPliku partycja)
		{
			if (CzyKompletny)
			{
				throw new System.Exception("Plik jest juz kompletny. Brak partyci do dodania.");
			}

			if (fKonwerterWersji == null)
			{
				fKonwerterWersji = new KonwerterWersji(fSchematyWersji);
			}

			if (partycja.IdPliku != fId)
			{
				throw new System.Exception("Próba dodania partycji obcego pliku. Błędny guid partycji.");
			}

			// Only an EOF partition may differ in length, so in a 5000-byte file the 904-byte
			// partition 2 must carry CzyZawieraEOF.
			if (RozmiarPartycji != partycja.Dane.Length && !partycja.CzyZawieraEOF)
			{
				throw new System.Exception(string.Format("Bledna ilosc danych. Spodziewano sie {0}, a otrzymano {1}.",
					RozmiarPartycji, partycja.Dane.Length));
			}

			if (fPartycje.Any(p => p.NumerPartycji == partycja.NumerPartycji))
			{
				throw new System.Exception(string.Format("Partycja opodanym numerze juz istnieje."));
			}

			// With an unknown size an EOF partition ends the file at whatever number it has, and
			// any other partition must equal fBiezacaPartycja.
			if (fRozmiarPliku == null)
			{
				if (partycja.CzyZawieraEOF)
				{
					fKompletny = true;
				}
				else if (fBiezacaPartycja != partycja.NumerPartycji)
				{
					throw new System.Exception(string.Format("Rozmiar pliku jest nieznany, wiec partycje powinny byc dodawane sekwencyjne. Oczekiwano partycji {0}, a otrzymano {1}.", fBiezacaPartycja, partycja.NumerPartycji));
				}

				fBiezacaPartycja++;
			}

			fPartycjeDoPobrania.Remove(partycja.NumerPartycji);

			fPartycje.Add(partycja);

			if (fRozmiarPliku == null && partycja.CzyZawieraEOF)
			{
				fKompletny = true;
			}

			// Raised last, so handlers already see the partition stored and CzyKompletny updated.
			if (PartycjaDodana != null)
			{
				PartycjaDodana(this, new ZdarzenieDodaniaPartycjiEventArgs(this, partycja));
			}
		}

		public long LiczbaBrakujacychPartycji
		{
			get
			{
				return fPartycjeDoPobrania.Count();
			}
		}

		/// <summary>
		/// With an unknown size the same sequential number is returned until it is added. With a
		/// known size the first pending number moves to the end: pending [0, 1, 2] yields 0 and
		/// becomes [1, 2, 0], so repeated calls cycle over partitions not yet received.
		/// </summary>
		public ZadaniePartycjiPliku PobierzZadanie()
		{
			if (fRozmiarPliku == null)
			{
				return new ZadaniePartycjiPliku(fId, System, Nazwa, Wersja, fBiezacaPartycja, RozmiarPartycji);
			}
			else
			{
				if (fPartycjeDoPobrania.Count <= 0)
				{
					throw new System.Exception("Plik jest kompletny. Nie istnieje wiecej zadan partycji.");
				}
				else
				{
					long biezacaPartycja = fPartycjeDoPobrania[0];
					fPartycjeDoPobrania.RemoveAt(0);
					fPartycjeDoPobrania.Add(biezacaPartycja);

					return new ZadaniePartycjiPliku(fId, System, Nazwa, Wersja, biezacaPartycja, RozmiarPartycji);
				}
			}
		}

		/// <summary>
		/// Concatenates the partitions held, in ascending number order regardless of arrival order.
		/// </summary>
		public byte[] PobierzScalony()
		{
			List<byte> scaloneDane = new List<byte>();

			foreach (PartycjaPliku partycja in fPartycje.OrderBy(p => p.NumerPartycji))
			{
				scaloneDane.AddRange(partycja.Dane);
			}

			return scaloneDane.ToArray();
		}

		/// <summary>
		/// Writes every data member including all partition bytes; PartycjaDodana subscribers and
		/// the converter are not saved, and FileMode.Create overwrites an existing file.
		/// </summary>
		public void ZapiszDoPliku(string sciezka)
		{
			FileStream plik = File.Open(sciezka, FileMode.Create);
			DataContractSerializer serializer = new DataContractSerializer(typeof(PartycjonowanyPlik));
			serializer.WriteObject(plik, this);
			plik.Close();
		}

		/// <summary>
		/// The loaded instance keeps the saved fId, so partitions answering earlier tasks still
		/// pass the id check.
		/// </summary>
		public static PartycjonowanyPlik WczytajZPliku(string sciezka)
		{
			FileStream plik = File.Open(sciezka, FileMode.Open);
			DataContractSerializer serializer = new DataContractSerializer(typeof(PartycjonowanyPlik));
			PartycjonowanyPlik wynik = (PartycjonowanyPlik)serializer.ReadObject(plik);
			plik.Close();

			return wynik;
		}
	}
	
	/// <summary>
	/// Request for one partition; IdPliku lets the returned PartycjaPliku be matched to its
	/// PartycjonowanyPlik.
	/// </summary>
	[DataContract]
	public struct ZadaniePartycjiPliku
	{
		internal ZadaniePartycjiPliku(Guid idPliku, string system, string nazwaPliku, string wersjaPliku, long numerPartycji, long rozmiarPartycji)
			: this()
		{
			IdPliku = idPliku;
			System = system;
			NazwaPliku = nazwaPliku;
			WersjaPliku = wersjaPliku;
			NumerPartycji = numerPartycji;
			RozmiarPartycji = rozmiarPartycji;
		}

		[DataMember]
		public Guid IdPliku { get; private set; }

		[DataMember]
		public string System { get; private set; }

		[DataMember]
		public string NazwaPliku { get; private set; }

		[DataMember]
		public string WersjaPliku { get; private set; }

		[DataMember]
		public long NumerPartycji { get; private set; }

		[DataMember]
		public long RozmiarPartycji { get; private set; }
	}
}
