/*
 * Gives the configuration groups one setter helper that raises PropertyChanged only on a real
 * change, and per-field validation through IDataErrorInfo that subclasses fill in by overriding
 * Sprawdz.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Change notification and field checks for the configuration groups the panel binds to.
    /// </summary>
    public abstract class KonfiguracjaObserwowana : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Ustaw<T>(ref T aPole, T aWartosc, [CallerMemberName] string aNazwa = null)
        {
            // object.Equals treats two nulls as equal, so setting the same value, or null over
            // null, raises no event.
            if (Equals(aPole, aWartosc)) return;
            aPole = aWartosc;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aNazwa));
        }

        /// <summary>
        /// Null means no error for the object as a whole; only per-field errors are reported.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// The binding engine asks for a field name here, and the subclass override of Sprawdz
        /// decides.
        /// </summary>
        public string this[string aPole] => Sprawdz(aPole);

        protected virtual string Sprawdz(string aPole) => null;

        protected static string Wymagane(string aWartosc) =>
            string.IsNullOrWhiteSpace(aWartosc) ? "Pole jest wymagane." : null;

        /// <summary>
        /// Accepts only text that parses as an int above zero: "5" passes, while "0", "-3", "abc"
        /// and an empty string give the message.
        /// </summary>
        protected static string Dodatnia(string aWartosc)
        {
            int liczba;
            return int.TryParse(aWartosc, out liczba) && liczba > 0 ? null : "Wymagana liczba całkowita większa od zera.";
        }
    }
}
