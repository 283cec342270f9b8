/*
 * Holds an int key, an int count, a string and two decimal sums, each as a virtual property that a
 * subclass can override.
 */
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class DokumentFinansowyDTO
    {
        public virtual int IDDEDF { get; set; }

        public virtual decimal SUMA_ZAPLAT { get; set; }

        public virtual int ILE { get; set; }

        public virtual string NAZWA { get; set; }

        public virtual decimal SUMA_WART { get; set; }
    }
}
