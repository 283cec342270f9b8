/*
 * Common base for reply messages, adding a success flag to the inherited process fields. Each
 * reply subtype is registered both with XmlInclude, for XmlSerializer, and with KnownType, for the
 * DataContractSerializer used by the base class. A new reply type therefore needs an entry in both
 * lists here and in the base class's KnownType list.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    [System.Serializable]
    [DataContract]
    [XmlInclude(typeof(OtworzInstalacjeZwrotny))]
    [XmlInclude(typeof(PrzekazAnkieteZwrotny))]
    [XmlInclude(typeof(PrzekazPlanInstalacjiZwrotny))]
    [XmlInclude(typeof(PrzekazPlanSprawdzaniaOgraniczenZwrotny))]
    [XmlInclude(typeof(PrzekazPlikZwrotny))]
    [XmlInclude(typeof(RollbackZwrotny))]
    [XmlInclude(typeof(ZamknijInstalacjeZwrotna))]
    [KnownType(typeof(OtworzInstalacjeZwrotny))]
    [KnownType(typeof(PrzekazAnkieteZwrotny))]
    [KnownType(typeof(PrzekazPlanInstalacjiZwrotny))]
    [KnownType(typeof(PrzekazPlanSprawdzaniaOgraniczenZwrotny))]
    [KnownType(typeof(PrzekazPlikZwrotny))]
    [KnownType(typeof(RollbackZwrotny))]
    [KnownType(typeof(ZamknijInstalacjeZwrotna))]
    public abstract class KomunikatZwrotnyProcesuInstalacji : KomunikatProcesuInstalacji
    {
        [DataMember]
        public bool CzySukces { get; set; }
    }
}
