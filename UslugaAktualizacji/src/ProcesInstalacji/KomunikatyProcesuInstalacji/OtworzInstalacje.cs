/*
 * Process message that adds a system name string to the inherited process id, component and
 * correlation fields.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    [System.Serializable]
    [DataContract]
    public class OtworzInstalacje : KomunikatProcesuInstalacji
    {
        [DataMember]
        public string System { get; set; }
    }
}
