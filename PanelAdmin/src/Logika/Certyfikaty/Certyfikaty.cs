/*
 * Lists the client-authentication certificates in the machine's personal store as KlientCertNfo
 * entries, each holding a name taken from the subject, the result of chain validation and a
 * message text. CertyfikatyKlienta groups such entries under one overall flag. Poprawny needs both
 * validation and licence agreement, but DajListaCertKlienta sets only validation, so
 * CzyZgodnyZLicencja stays false until other code sets it.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PanelAdmin.Logika.Certyfikaty
{
    public class KlientCertNfo
    {
        public string IDPunktuDetal { get; set; }
        public string Informacja { get; set; }
        public bool CzyZwalidowany { get; set; }
        public bool CzyZgodnyZLicencja { get; set; }
        public bool Poprawny => CzyZwalidowany && CzyZgodnyZLicencja;
    }

    public class CertyfikatyKlienta
    {
        public bool CertPoprawne { get; set; }
        public List<KlientCertNfo> Certyfikaty { get; } = new List<KlientCertNfo>();
    }

    public static class ManagerCert
    {
        /// <summary>
        /// Client-authentication certificates of LocalMachine\My; the subject's CN is the retail point's ID.
        /// </summary>
        public static List<KlientCertNfo> DajListaCertKlienta()
        {
            var lLista = new List<KlientCertNfo>();
            using (var lMagazyn = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                lMagazyn.Open(OpenFlags.ReadOnly);
                // The OID is the extended key usage for client authentication. Passing false keeps
                // certificates that fail validation, so their failed status can be reported.
                foreach (X509Certificate2 c in lMagazyn.Certificates.Find(X509FindType.FindByApplicationPolicy, "1.3.6.1.5.5.7.3.2", false))
                {
                    // Verify builds the chain with the default policy, revocation checking
                    // included, so it can be false for an untrusted or expired certificate and
                    // also when revocation status can't be obtained.
                    bool lWalidacja = c.Verify();
                    lLista.Add(new KlientCertNfo
                    {
                        IDPunktuDetal = c.GetNameInfo(X509NameType.SimpleName, false),
                        CzyZwalidowany = lWalidacja,
                        Informacja = lWalidacja ? Teksty.CertWalidacjaOK : Teksty.CertWalidacjaNiepoprawna
                    });
                }
            }
            return lLista;
        }
    }
}
