/*
 * Finds the files in a download plan that the install plan deletes and removes them from a clone
 * of that plan. For each component action whose type is exactly UsunPlik, it takes the first plan
 * entry whose file name appears inside the deletion path and collects it. The collected entries
 * are then removed from the clone, and the original plan is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Activities;

using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjePobieraniaPlikow;

namespace WorkflowAktualizatora
{
    public sealed class DostosujAkcjePobieraniaPlikow : CodeActivity
    {
        public InArgument<PlanInstalacjiSystemu> PlanDzialania { get; set; }
        public InArgument<PlanPobieraniaPlikow> PierwotnyPlanPobierania { get; set; }
        public InArgument<PlanPobieraniaPlikow> WynikowyPlanPobierania { get; set; }
        protected override void Execute(CodeActivityContext context)
        {
            PlanInstalacjiSystemu planDzialania = context.GetValue(PlanDzialania);
            PlanPobieraniaPlikow pierwotnyPlanPobierania = context.GetValue(PierwotnyPlanPobierania);

            List<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik> plikiUsuwane = new List<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik>();
            foreach (string nk in planDzialania.AkcjeInstalacjiKomponentow.Keys)
            {
                // The GetType equality excludes subclasses of UsunPlik.
                planDzialania.AkcjeInstalacjiKomponentow[nk].AkcjeWlasciwe.Where(aw => aw.GetType() == typeof(UsunPlik)).ToList().ForEach(akcja =>
                {
                    // This is a substring test, so a path bin\lib\a.dll matches entries named
                    // a.dll and also lib; only the first match in enumeration order is kept.
                    IEnumerable<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik> pobierzPliki = pierwotnyPlanPobierania.PlikiZMaszynami.Where(pk => ((UsunPlik)akcja).Sciezka.Contains(pk.Key.Nazwa)).Select(pk => pk.Key);
                    UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik pobierzPlik = pobierzPliki.ToList().FirstOrDefault();
                    if (pobierzPliki.Count() > 0)
                        plikiUsuwane.Add(pobierzPlik);
                });
            }
            PlanPobieraniaPlikow wynikowyPlanPobierania = pierwotnyPlanPobierania.Clone() as PlanPobieraniaPlikow;
            plikiUsuwane.ForEach(p => wynikowyPlanPobierania.PlikiZMaszynami.Remove(p));
        }
    }
}
