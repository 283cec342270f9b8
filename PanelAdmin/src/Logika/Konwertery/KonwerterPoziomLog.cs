/*
 * Keeps a log level text from a binding only if it occurs within the allowed letters, otherwise
 * substitutes "W"; ConvertBack returns the text unchanged.
 */
using System.Windows.Data;

namespace PanelAdmin.Logika.Konwertery
{
    /* konwerter poziomu log */
    internal class KonwerterPoziomLog : IValueConverter
    {
        /* konwertuj wartość */
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            string lPoziom = value.ToString();
            string lPoziomList = "WKBOIDA";

            // Contains tests for a substring, so "K" or "BO" pass while "X" or an empty string
            // become "W"; the value must not be null.
            if (lPoziomList.Contains(lPoziom) && !string.IsNullOrEmpty(lPoziom))
            {
                return value.ToString();
            }

            return "W";
        }

        /* konwertuj wartość */
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString();
        }

    }
}
