/*
 * Serves as a WPF binding converter that turns a status value into an icon path or, for dates,
 * into text. Convert tests the runtime type of the value in a fixed order: bool first, then the
 * service, diagnosis, agent, server and Irap status enums, DateTime, and finally the event log
 * type. It returns on the first match. A null value, an unlisted type or an enum value without a
 * case yields null.
 */
using System;
using System.Windows.Data;
using PanelAdmin.Logika.Diagnostyka;
using ZSDKlient.Logika.IPC;
using Wspolny.Logika.DziennikiZdarzen;

namespace PanelAdmin.Logika.Konwertery
{
    /* klasa konwertera ikon */
    internal class KonwerterIkon : IValueConverter
    {

        /* konwertuj wartość */
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is bool)
            {
                if (value.Equals(true))
                {
                    return "Ikony/OK.png";
                }
                
                return "Ikony/Blad.png";
            }
            else if (value is UslugaStatus && value is UslugaStatus)
            {

                // Each enum branch maps only the members it lists; a member added to one of these
                // enums gets no icon until a case is added here.
                switch ((UslugaStatus)value)
                {
                    case UslugaStatus.Uruchomiona:
                        return "Ikony/UslugaStart.ico";
                    case UslugaStatus.Zatrzymana:
                        return "Ikony/UslugaStop.ico";
                    case UslugaStatus.NieZainstalowana:
                        // A service that cannot be read shares the critical-error icon with
                        // TypZdarzeniaLog.BladKrytyczny.
                        return "Ikony/BladKrytyczny_17x17.png";
                    default:
                        break;
                }
            }
            /* zdarzenie, diagnozy */
            else if (value is DiagnStatus && value is DiagnStatus)
            {
                switch ((DiagnStatus)value)
                {
                    case DiagnStatus.Poprawny:
                        return "Ikony/OK.png";

                    // Nieznany uses the same unknown icon as the Nieznane values of the agent,
                    // server and Irap statuses.
                    case DiagnStatus.Nieznany:
                        return "Ikony/Nieznany_17x17.png";

                    case DiagnStatus.Niepoprawny:
                        return "Ikony/Blad.png";
                    default:
                        break;
                }
            }
            /* kolumna 'Agent' */
            else if (value is AgentStatus && value is AgentStatus)
            {
                switch ((AgentStatus)value)
                {
                    case AgentStatus.Poprawne:
                        return "Ikony/OK.png";

                    case AgentStatus.Niepoprawne:
                        return "Ikony/Blad.png";

                    case AgentStatus.Nieznane:
                        return "Ikony/Nieznany_17x17.png";
                    default:
                        break;
                }

            }
            /* kolumna 'Serwer' */
            else if (value is SerwerStatus && value is SerwerStatus)
            {
                switch ((SerwerStatus)value)
                {
                    case SerwerStatus.Poprawne:
                        return "Ikony/OK.png";
                

                    case SerwerStatus.Niepoprawne:
                        return "Ikony/Blad.png";
                       

                    case SerwerStatus.Nieznane:
                        return "Ikony/Nieznany_17x17.png";

                    // KomunikacjaWstrzymana is the only status shown with the warning icon rather
                    // than the OK, error or unknown one.
                    case SerwerStatus.KomunikacjaWstrzymana:
                        return "Ikony/Ostrzezenie_17x17.png";
                    default:
                        break;
                }
            }
            /* kolumna 'Irap' */
            else if (value is IrapStatus && value is IrapStatus)
            {
                switch ((IrapStatus)value)
                {
                    case IrapStatus.Nieznane:
                        return "Ikony/Nieznany_17x17.png";

                    case IrapStatus.Niepoprawne:
                        return "Ikony/Blad.png";

                    case IrapStatus.Poprawne:
                        return "Ikony/OK.png";
                    default:
                        break;
                }
            }
            /* kolumna 'Czas serwera' */
            else if (value is DateTime && value is DateTime)
            {
                // Uses ToString without arguments, so the date format follows the thread's current
                // culture, not the culture argument the binding passes in.
                return value.ToString();
            }
            /* Dziennik agenta */
            /* Dziennik serwera */
            else if (value is Wspolny.Logika.DziennikiZdarzen.TypZdarzeniaLog && value is TypZdarzeniaLog)
            {
                // Round-trips the value through its name with Enum.Parse, which gives back the
                // same member, so for example Ostrzezenie reaches its case and returns the warning
                // icon.
                switch ((TypZdarzeniaLog)Enum.Parse(typeof(TypZdarzeniaLog), value.ToString()))
                {
                    case TypZdarzeniaLog.BladKrytyczny:
                        return "Ikony/BladKrytyczny_17x17.png";

                    case TypZdarzeniaLog.Blad:
                        return "Ikony/Blad_17x17.png";

                    case TypZdarzeniaLog.Ostrzezenie:
                        return "Ikony/Ostrzezenie_17x17.png";

                    case TypZdarzeniaLog.Informacja:
                        return "Ikony/Informacja_17x17.png";

                    case TypZdarzeniaLog.Debug:
                        return "Ikony/Debugowanie_17x17.png";

                    default:
                        break;
                }
            }
            return null;
        }

        /* konwertuj wartość */
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Icon paths cannot be turned back into status values, so the converter supports only
            // one-way bindings.
            return null;
        }
    }
}
