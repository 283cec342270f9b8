/*
 * Internal callback type that handles one install action and returns nothing.
 */
using System.Xml.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    internal delegate void ObslugaAkcjiInstalacji(AkcjaInstalacjiKomponentu akcja);
}
