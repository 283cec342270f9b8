/*
 * Base for log writers: each one adds events, reports whether it is active and switches on and
 * off, and all of them share the mapping from event types to TraceEventType levels.
 */
namespace AktualizatorWspolne.Dziennik
{
    public abstract class ZapisDziennika
    {
        #region Metody

        public abstract void Dodaj(ZdarzenieDziennika aZdarzenie);

        public abstract bool CzyAktywny();

        public abstract void Wlacz();

        public abstract void Wylacz();

        /// <summary>
        /// Several types collapse to one level: Informacja, CzynnoscSerwisu and Message all give
        /// Information, and Debug gives Verbose, as does any value outside the enum through the
        /// default branch, for example (ETypZdarzenia)99.
        /// </summary>
        public System.Diagnostics.TraceEventType KonwersjaNaTET(ETypZdarzenia typZdarzenia)
        {
            System.Diagnostics.TraceEventType result;
            switch (typZdarzenia)
            {
                case ETypZdarzenia.BladKrytyczny:
                    result = System.Diagnostics.TraceEventType.Critical;
                    break;

                case ETypZdarzenia.Blad:
                    result = System.Diagnostics.TraceEventType.Error;
                    break;

                case ETypZdarzenia.Ostrzezenie:
                    result = System.Diagnostics.TraceEventType.Warning;
                    break;

                case ETypZdarzenia.Informacja:
                case ETypZdarzenia.CzynnoscSerwisu:
                case ETypZdarzenia.Message:
                    result = System.Diagnostics.TraceEventType.Information;
                    break;

                case ETypZdarzenia.Debug:
                    result = System.Diagnostics.TraceEventType.Verbose;
                    break;

                default:
                    result = System.Diagnostics.TraceEventType.Verbose;
                    break;
            }
            return result;
        }

        #endregion Metody
    }
}
