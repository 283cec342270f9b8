using System.IO;
using System.Reflection;

namespace AgentAktualizatora
{
    public class ManagerModulow
    {
        private static string fSciezkaModulu = string.Empty;
        private static Assembly fModul;

        public static Assembly PobierzModul(string sciezkaDoModulu)
        {
            // The cache matches the path as an ordinal string, so the same file written
            // differently loads again.
            if (fSciezkaModulu == sciezkaDoModulu && fModul != null)
                return fModul;

            fModul = Assembly.LoadFrom(sciezkaDoModulu);
            fSciezkaModulu = sciezkaDoModulu;

            return fModul;
        }

        public static void ZwolnijModul()
        {
            if (fModul == null)
                return;

            FileStream[] pliki = fModul.GetFiles();

            foreach (FileStream plik in pliki)
                plik.Close();

            // Clearing both fields makes the next PobierzModul call load from disk even for the
            // same path.
            fModul = null;
            fSciezkaModulu = string.Empty;
        }
    }
}
