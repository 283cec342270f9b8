/*
 * Loads one module assembly from its file's bytes, keeps it cached by path, and resolves its
 * dependencies from that file's folder. PobierzModul hands back the cached assembly when asked
 * again for the same path; any other path loads a fresh copy and replaces the cache. ZwolnijModul
 * clears the cache, so the next request reloads from disk.
 */
using System.IO;
using System.Reflection;

namespace AgentAktualizatora
{
    public class ManagerModulow
    {
        private static string fSciezkaModulu = string.Empty;
        private static Assembly fModul;

        static ManagerModulow()
        {
            // A module read from bytes has no folder of its own: its dependencies, copied beside it, are looked up there.
            System.AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                // Before any module is loaded the path is empty, so the handler returns null and
                // resolves nothing.
                string plik = fSciezkaModulu.Length == 0 ? null : Path.Combine(Path.GetDirectoryName(fSciezkaModulu), new AssemblyName(e.Name).Name + ".dll");
                return plik != null && File.Exists(plik) ? Assembly.Load(File.ReadAllBytes(plik)) : null;
            };
        }

        public static Assembly PobierzModul(string sciezkaDoModulu)
        {
            if (fSciezkaModulu == sciezkaDoModulu && fModul != null)
                return fModul;

            fModul = Assembly.Load(File.ReadAllBytes(sciezkaDoModulu));
            fSciezkaModulu = sciezkaDoModulu;

            return fModul;
        }

        public static void ZwolnijModul()
        {
            if (fModul == null)
                return;

            // Assemblies loaded from bytes report an empty Location, so no file streams are
            // requested for them.
            FileStream[] pliki = fModul.Location.Length > 0 ? fModul.GetFiles() : new FileStream[0];

            foreach (FileStream plik in pliki)
                plik.Close();

            fModul = null;
            fSciezkaModulu = string.Empty;
        }
    }
}
