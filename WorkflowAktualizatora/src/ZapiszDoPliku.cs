using System.Activities;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using WorkflowAktualizatora.Widoki;

namespace WorkflowAktualizatora
{
    [Designer(typeof(ZapiszDoPlikuDesigner))]
    public class ZapiszDoPliku : CodeActivity
    {
        //
        // Summary:
        // Obiekt który zostanie zapisany do pliku
        public InArgument<object> ObiektDoZapisu { get; set; }

        //
        // Summary:
        // Plik do którego zostanie zapisany obiekt
        public InArgument<string> PlikZapisu { get; set; }

        //
        // Summary:
        // Główna logika zapisu do pliku obiektu
        //
        // Remarks:
        // Jako sposób serializacji obiektu użyta jest serializacja binarna
        protected override void Execute(CodeActivityContext context)
        {
            var obiektDoZapisu = context.GetValue(ObiektDoZapisu);
            var plik = File.Open(context.GetValue(PlikZapisu), FileMode.Create);
            var formatter = new BinaryFormatter();
            formatter.Serialize(plik, obiektDoZapisu);
            plik.Close();
        }
    }
}
