/*
 * Contract for saving and loading an update context; it is implemented by a registry store and an
 * XML file store.
 */
namespace AktualizatorWspolne.Kontekst
{
    public interface IUtrwalaczKontekstuAktualizatora
    {
        void Zapisz(KontekstAktualizatora kontekst);

        KontekstAktualizatora Wczytaj();
    }
}
