/*
 * Holds the panel settings as strings with change notification, and validates the window buffer
 * size.
 */
namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Settings of the admin panel.
    /// </summary>
    public class KonfiguracjaPanel : KonfiguracjaObserwowana
    {
        private string fRozmiarBuforaOkna, fMinimalizujDoZasob;

        /// <summary>
        /// Kept as a string so text that is not a number can still be bound and then flagged by
        /// Sprawdz.
        /// </summary>
        public string RozmiarBuforaOkna { get => fRozmiarBuforaOkna; set => Ustaw(ref fRozmiarBuforaOkna, value); }
        public string MinimalizujDoZasob { get => fMinimalizujDoZasob; set => Ustaw(ref fMinimalizujDoZasob, value); }

        /// <summary>
        /// Only RozmiarBuforaOkna is checked, and it must be a positive whole number;
        /// MinimalizujDoZasob is accepted as any text.
        /// </summary>
        protected override string Sprawdz(string aPole) =>
            aPole == nameof(RozmiarBuforaOkna) ? Dodatnia(RozmiarBuforaOkna) : null;
    }
}
