using System.Activities;

using UslugaAktualizacji.StrukturaWersjiSystemu;

namespace WorkflowAktualizatora
{
    /// <summary>
    /// Czynność wykorzystana do zbudowania obrazu wersji systemu na podstawie aktualnego zestawu komponentów
    /// </summary>
    public sealed class ZbudujObrazWersjiSystemu : CodeActivity
    {
        /// <summary>
        /// Nazwa systemu, który będzie opisywany przez tworzony obraz systemu
        /// </summary>
        public InArgument<string> ANazwaSystemu { get; set; }

        /// <summary>
        /// Obraz wersji systemu
        /// </summary>
        public InOutArgument<ObrazWersjiSystemu> AObrazSystemu { get; set; }

        /// <summary>
        /// Obraz jednego z komponentów w systemie
        /// </summary>
        public InArgument<ObrazKomponentu> AObrazKomponentu { get; set; }

        /// <summary>
        /// Duża wersja systemu
        /// </summary>
        public InArgument<uint> ADuza { get; set; }

        /// <summary>
        /// Mała wersja systemu
        /// </summary>
        public InArgument<uint> AMala { get; set; }

        /// <summary>
        /// Numer kompilacji systemu
        /// </summary>
        public InArgument<uint> AKompilacja { get; set; }

        /// <summary>
        /// Numer poprawki do systemu
        /// </summary>
        public InArgument<uint> APoprawka { get; set; }

        /// <summary>
        /// Czynność odpowiedzialna za budowanie obrazu systemu z poszczególnych fragmentów w postaci obrazów komponentów
        /// </summary>
        /// <param name="context"></param>
        protected override void Execute(CodeActivityContext context)
        {
            // Accumulates one component per call; the first call, with a null image, creates the
            // system image from the given version numbers.
            var nazwaSystemu = context.GetValue(ANazwaSystemu);
            var obKomponent = context.GetValue(AObrazKomponentu);
            var obSystem = context.GetValue(AObrazSystemu);
            var duza = context.GetValue(ADuza);
            var mala = context.GetValue(AMala);
            var kompilacja = context.GetValue(AKompilacja);
            var poprawka = context.GetValue(APoprawka);

            // Version numbers are used only when a new image is created; for an existing image
            // they are not applied.
            if (obSystem == null)
            {
                obSystem = new ObrazWersjiSystemu(nazwaSystemu)
                {
                    Duza = duza,
                    Mala = mala,
                    Kompilacja = kompilacja,
                    Poprawka = poprawka
                };
            }

            // Adds the component without any duplicate check, so calling this twice with the same
            // component adds it twice.
            obSystem.Komponenty.Add(obKomponent);

            // Writing back is needed for the image created on the first call to reach the next
            // iteration.
            context.SetValue(AObrazSystemu, obSystem);
        }
    }
}
