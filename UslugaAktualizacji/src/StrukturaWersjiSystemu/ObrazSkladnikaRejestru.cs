/*
 * Abstract base for registry nodes, registering keys and values so that lists typed by this base
 * can serialize either kind.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    [XmlInclude(typeof(ObrazKluczaRejestru))]
    [XmlInclude(typeof(ObrazWartosciRejestru))]
    [KnownType(typeof(ObrazKluczaRejestru))]
    [KnownType(typeof(ObrazWartosciRejestru))]
    public abstract class ObrazSkladnikaRejestru : ObrazSkladnikaInstalacji
    {
    }
}
