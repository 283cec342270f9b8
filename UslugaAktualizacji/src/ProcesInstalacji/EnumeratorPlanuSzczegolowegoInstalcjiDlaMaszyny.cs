/*
 * Walks a sequence of AkcjaInstalacji by index: MoveNext advances a counter that starts at -1 and
 * reports false once it reaches the element count. Current fetches the element at that index with
 * ElementAtOrDefault, so it gives the default value before the first MoveNext or past the end.
 * Reset returns the counter to -1.
 */
using System.Collections.Generic;
using System.Linq;

namespace UslugaAktualizacji.ProcesInstalacji
{
    public class EnumeratorPlanuSzczegolowegoInstalcjiDlaMaszyny : IEnumerator<AkcjaInstalacji>
    {
        private IEnumerable<AkcjaInstalacji> akcje;
        private int biezacaAkcjaIndeks = -1;

        public EnumeratorPlanuSzczegolowegoInstalcjiDlaMaszyny(IEnumerable<AkcjaInstalacji> akcjeInstalacji)
        {
            akcje = akcjeInstalacji;
        }

        public AkcjaInstalacji Current
        {
            get { return akcje.ElementAtOrDefault(biezacaAkcjaIndeks); }
        }

        void System.IDisposable.Dispose()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            // Count() is evaluated again on every call, so a source that changes size between
            // steps moves the end of iteration.
            if (++this.biezacaAkcjaIndeks >= this.akcje.Count())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void Reset()
        {
            this.biezacaAkcjaIndeks = -1;
        }
    }
}
