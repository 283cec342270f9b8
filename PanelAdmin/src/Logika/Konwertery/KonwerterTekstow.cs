/*
 * Turns a SerwerStatus into the Polish label shown to the user. Any other type gives an empty
 * string, and ConvertBack returns null, so only one-way bindings are supported.
 */
using System;
using System.Windows.Data;
using PanelAdmin.Logika.Diagnostyka;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Konwertery
{
    /* kalsa konwertera tekstów */
    class KonwerterTekstow : IValueConverter
    {

        /* konwertuj wartość */
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is SerwerStatus)
            {
                // Matched values return at once; an unlisted one leaves the switch and falls
                // through to the empty string below.
                switch ((SerwerStatus)value)
                {
                    case SerwerStatus.Poprawne:
                        return "Połączony";
                    case SerwerStatus.Niepoprawne:
                        return "Brak połączenia";
                    case SerwerStatus.Nieznane:
                        return "Nieznane";
                    case SerwerStatus.KomunikacjaWstrzymana:
                        return "Komunikacja wstrzymana";
                }
            }

            return "";
        }

        /* konwertuj wartość */
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
