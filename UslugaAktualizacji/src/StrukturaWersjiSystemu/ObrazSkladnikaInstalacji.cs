/*
 * Root of the image node hierarchy, giving every node a name. The KnownType and XmlInclude
 * attributes let serializers accept registry and file-system nodes wherever this base type is
 * declared.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    [XmlInclude(typeof(ObrazSkladnikaRejestru))]
    [XmlInclude(typeof(ObrazSkladnikaSystemuPlikow))]
    [KnownType(typeof(ObrazSkladnikaRejestru))]
    [KnownType(typeof(ObrazSkladnikaSystemuPlikow))]
    public abstract class ObrazSkladnikaInstalacji : ICloneable
    {
        [DataMember]
        public string Nazwa { get; set; }

        /// <summary>
        /// Throws unless overridden, so each concrete node type must supply its own Clone.
        /// </summary>
        public virtual object Clone()
        {
            throw new NotImplementedException();
        }
    }
}
