/*
 * Base of the installation-process messages, turning any of them into a Base64 string and back.
 * Serializuj writes the object with a DataContractSerializer built for the abstract base type, so
 * every concrete subclass that may be sent must appear in the KnownType list. Deserializuj
 * reverses the same steps and returns null instead of throwing when the text cannot be read as a
 * message.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.IO;

namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    [System.Serializable]
    [DataContract]
    [KnownType(typeof(InstalacjaOk))]
    [KnownType(typeof(KomunikatZwrotnyProcesuInstalacji))]
    [KnownType(typeof(OtworzInstalacje))]
    [KnownType(typeof(OtworzInstalacjeZwrotny))]
    [KnownType(typeof(Porazka))]
    [KnownType(typeof(PrzekazAnkiete))]
    [KnownType(typeof(PrzekazAnkieteZwrotny))]
    [KnownType(typeof(PrzekazPlanInstalacji))]
    [KnownType(typeof(PrzekazPlanInstalacjiZwrotny))]
    [KnownType(typeof(PrzekazPlanSprawdzaniaOgraniczen))]
    [KnownType(typeof(PrzekazPlanSprawdzaniaOgraniczenZwrotny))]
    [KnownType(typeof(PrzekazPlik))]
    [KnownType(typeof(PrzekazPlikZwrotny))]
    [KnownType(typeof(Rollback))]
    [KnownType(typeof(RollbackZwrotny))]
    [KnownType(typeof(SynchronizacjaOk))]
    [KnownType(typeof(ZadanieSynchronizacji))]
    [KnownType(typeof(ZakonczonoPomyslnie))]
    [KnownType(typeof(ZamknijInstalacje))]
    [KnownType(typeof(ZamknijInstalacjeZwrotna))]
    public abstract class KomunikatProcesuInstalacji
    {
        [DataMember]
        public Guid IdProcesu { get; set; }
        [DataMember]
        public string Komponent { get; set; }
        [DataMember]
        public Guid Korelacja { get; set; }

        public string Serializuj()
        {
            MemoryStream m = new MemoryStream();
            DataContractSerializer f = new DataContractSerializer(typeof(KomunikatProcesuInstalacji));

            f.WriteObject(m, this);
            // Rewinds so ReadBytes copies the serialized XML from its start; without this the read
            // would begin at the end and return no bytes.
            m.Seek(0, SeekOrigin.Begin);

            BinaryReader reader = new BinaryReader(m);
            byte[] bytes = reader.ReadBytes((int)m.Length);
            return Convert.ToBase64String(bytes);
        }

        public static KomunikatProcesuInstalacji Deserializuj(string obiekt)
        {
            try
            {
                MemoryStream m = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(m);

                // Write(byte[]) puts the decoded bytes in without a length prefix, so the stream
                // holds exactly the serialized XML.
                writer.Write(Convert.FromBase64String(obiekt));
                m.Seek(0, SeekOrigin.Begin);

                DataContractSerializer f = new DataContractSerializer(typeof(KomunikatProcesuInstalacji));
                // The as cast gives null for data of another type, and the catch turns Base64 and
                // serialization errors into null too, so callers must check for null.
                return f.ReadObject(m) as KomunikatProcesuInstalacji;
            }
            catch
            {
                return null;
            }
        }
    }
}
