/*
 * Pairs a numeric id with a path for one exchange folder.
 */
namespace AgentAktualizatora
{
    public class KonfiguracjaKataloguWymiany
    {
        public int KwId { get; set; }
        public string Sciezka { get; set; }
    }
}
