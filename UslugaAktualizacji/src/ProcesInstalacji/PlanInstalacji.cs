/*
 * Holds four sub-plans: one download plan, one component plan and two additional-action plans. The
 * constructor creates each of them empty, so a new instance has no null parts, though the public
 * setters can still replace them.
 */
using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.ProcesInstalacji
{
    public class PlanInstalacji
    {
        public PlanInstalacji()
        {
            PlanPobieraniaPlikow = new PlanPobieraniaPlikow();
            AkcjePrzygotowaniaAgentow = new PlanAkcjiDodatkowych();
            PlanInstalacjiKomponentow = new PlanInstalacjiSystemu();
            AkcjeKoncowe = new PlanAkcjiDodatkowych();
        }

        public PlanPobieraniaPlikow PlanPobieraniaPlikow { get; set; }
        public PlanAkcjiDodatkowych AkcjePrzygotowaniaAgentow { get; set; }
        public PlanInstalacjiSystemu PlanInstalacjiKomponentow { get; set; }
        public PlanAkcjiDodatkowych AkcjeKoncowe { get; set; }
    }
}
