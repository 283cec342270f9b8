namespace UslugaAktualizacji
{
    /// <summary>
    /// Klasa rozszezen dla <see cref="EOdpowiedzOgolna"/>. 
    /// </summary>
    public static class EOdpowiedOgolnaRozszezenia
    {
        /// <summary>
        /// Metoda, ktora zwraca <c>true</c> gdy <paramref name="odpowiedz"/> to <see cref="EOdpowiedzOgolna.Tak"/>, w przeciwnym przypadku zwraca <c>false</c>.
        /// </summary>
        /// <param name="odpowiedz">Odpowiedz ogolna</param>
        /// <returns><c>true</c> gdy <paramref name="odpowiedz"/> to <see cref="EOdpowiedzOgolna.Tak"/>, w przeciwnym przypadku zwraca <c>false</c>.</returns>
        public static bool NaBool(this EOdpowiedzOgolna odpowiedz)
        {
            // Any value other than Tak, including a default or an undefined one, maps to false.
            return odpowiedz == EOdpowiedzOgolna.Tak;
        }
    }
}
