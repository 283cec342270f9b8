/*
 * Workflow activity that builds a new system rollback plan from the given one, copying each
 * component's initial and final action lists and filtering its proper actions. For a new
 * installation every ZmienPlikKomponentu action is dropped. Otherwise only those
 * ZmienPlikKomponentu actions whose Sciezka matches a UsunPlik action of the same component are
 * dropped.
 */
using System.Activities;
using System.Collections.Generic;
using System.Linq;

using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class PrzygotujPlanWycofaniaKomponentow : CodeActivity
    {
        public InArgument<bool> NowaInstalacja { get; set; }
        public InArgument<PlanInstalacjiSystemu> PlanWycofaniaSystemu { get; set; }
        public InArgument<Dictionary<UslugaAktualizacji.IdPlikuRepo, string>> PlikiKomponentu { get; set; }
        public OutArgument<PlanInstalacjiSystemu> PlanWycofaniaDoWykonania { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            bool nowaInstalacja = context.GetValue(this.NowaInstalacja);
            PlanInstalacjiSystemu planWycofaniaSystemu = context.GetValue(this.PlanWycofaniaSystemu);
            Dictionary<UslugaAktualizacji.IdPlikuRepo, string> plikiKomponentu
                = context.GetValue(this.PlikiKomponentu);

            // The result is a separate plan, and the input plan's dictionary is not changed.
            PlanInstalacjiSystemu planWycofaniaDoWykonania = new PlanInstalacjiSystemu();

            foreach (string komponent in planWycofaniaSystemu.AkcjeInstalacjiKomponentow.Keys)
            {
                // Type checks below use exact GetType equality, so subclasses of
                // ZmienPlikKomponentu or UsunPlik are never matched.
                if (nowaInstalacja)
                {
                    // Usuwmay plany, które modyfikują tylko pliki komponentów (więc będą niepotrzebne).
                    var planyUsuniecia = planWycofaniaSystemu
                        .AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Where(aw => aw.GetType() == typeof(ZmienPlikKomponentu));
                    // Add would throw on a duplicate name, but the names come from another
                    // dictionary's keys, so each appears once.
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow.Add(komponent, new PlanInstalacjiKomponentu());
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjePoczatkowe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjePoczatkowe;
                    // Except also drops repeated references within the list, keeping the first
                    // occurrence of each in its original order.
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Except(planyUsuniecia).ToList();
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjeKoncowe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjeKoncowe;
                }
                else
                {
                    // UsunPlik actions themselves stay in the plan and are used only to choose
                    // which modifications to drop.
                    var planyUsuniecia = planWycofaniaSystemu
                        .AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Where(aw => aw.GetType() == typeof(UsunPlik));
                    var zmienPlik = planWycofaniaSystemu
                        .AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Where(aw => aw.GetType() == typeof(ZmienPlikKomponentu));

                    // Join on path, for example: from [UsunPlik a.dll, ZmienPlikKomponentu a.dll,
                    // ZmienPlikKomponentu b.dll] only the a.dll change is selected, so the
                    // deletion and the b.dll change remain. The casts cannot yield null because
                    // both sequences are already filtered by type.
                    var planyModyfikacji
                        = from aup in planyUsuniecia
                          join azp in zmienPlik
                          on (aup as UsunPlik).Sciezka equals
                          (azp as ZmienPlikKomponentu).Sciezka
                          select azp;

                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow.Add(komponent, new PlanInstalacjiKomponentu());
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjePoczatkowe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjePoczatkowe;
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Except(planyModyfikacji).ToList();
                    planWycofaniaDoWykonania.AkcjeInstalacjiKomponentow[komponent].AkcjeKoncowe
                        = planWycofaniaSystemu.AkcjeInstalacjiKomponentow[komponent].AkcjeKoncowe;
                }
            }
            // Output is set once, after every component has been processed.
            context.SetValue(PlanWycofaniaDoWykonania, planWycofaniaDoWykonania);
        }
    }
}
