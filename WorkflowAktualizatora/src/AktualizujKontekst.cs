/*
 * Moves one system's recorded state to a target version. It sets the version in the shared updater
 * context and maps each component of the current version image that is not yet mapped to the
 * context's KwId. It then writes the version into konfiguracja.xml under the install directory.
 * The context is an InOut argument, so later activities see the changed version and component map.
 * The XML file is rewritten in place before Konfiguracja.Zapisz is called.
 */
using System;
using System.Linq;
using System.Text;
using System.Activities;

using AktualizatorWspolne.Kontekst;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using AktualizatorWspolne.Konfiguracja;
using UslugaAktualizacji;

namespace WorkflowAktualizatora
{
    public sealed class AktualizujKontekst : CodeActivity
    {
        public InOutArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> AktualnaWersja { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<string> WersjaDocelowa { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            KontekstAktualizatora kontekst = context.GetValue(Kontekst);
            UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu aktualnaWersja = context.GetValue(AktualnaWersja);
            string nazwaSystemu = context.GetValue(NazwaSystemu);
            InformacjeSystemu infSystemu = kontekst.Systemy[nazwaSystemu];
            string wersjaDocelowa = context.GetValue(WersjaDocelowa);

            // Set before the XML step, so WersjaSrodowiska receives the target version rather than
            // the previous one.
            infSystemu.Wersja = UslugaAktualizacji.WersjaWewnetrzna.ZeStringa(wersjaDocelowa);
            foreach (UslugaAktualizacji.StrukturaWersjiSystemu.ObrazKomponentu komponent in aktualnaWersja.Komponenty)
            {
                // Components already mapped keep their existing address; only new component names
                // get the current KwId, so a rerun adds no duplicates. The image's names are
                // lower-case, the schema's are not, hence the comparison ignoring case.
                if (!infSystemu.AdresyKwKomponentow.Keys.Any(k => string.Compare(k, komponent.Nazwa, true) == 0))
                {
                    infSystemu.AdresyKwKomponentow.Add(komponent.Nazwa, kontekst.KwId);
                }
            }

            // Lower-case, as the agent installs every file of the system.
            string plikKonfiguracji = Path.Combine(kontekst.KatalogInstalacji, "konfiguracja.xml");
            XmlDocument dok = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            dok.XmlResolver = null;
            dok.Load(plikKonfiguracji);
            // The root must be an element named Konfiguracja in no namespace; otherwise root is
            // null and the next lookup throws NullReferenceException.
            XmlNode root = dok.SelectSingleNode("Konfiguracja");
            XmlNode wersjaSrodowiska = root.SelectSingleNode("WersjaSrodowiska");
            if (wersjaSrodowiska == null)
            {
                wersjaSrodowiska = dok.CreateNode(XmlNodeType.Element, "WersjaSrodowiska", root.NamespaceURI);
                // Created in the root's namespace and placed first, before any existing child.
                root.InsertBefore(wersjaSrodowiska, root.FirstChild);
            }
            wersjaSrodowiska.InnerText = infSystemu.Wersja.ToString();

            XmlWriterSettings ustawienia_zapisu = new XmlWriterSettings
            {
                Indent = true,
                Encoding = Encoding.Default
            };

            // Overwrites the file that was just loaded; Close releases it before the shared
            // configuration is saved.
            XmlWriter zapis = XmlWriter.Create(plikKonfiguracji, ustawienia_zapisu);
            dok.WriteTo(zapis);
            zapis.Flush();
            zapis.Close();

            Konfiguracja.Zapisz();
        }
    }
}
