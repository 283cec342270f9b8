/*
 * Each new instance gets a fresh random Guid as its Id, which only this class can change.
 */
using System;

namespace UslugaAktualizacji.ProcesInstalacji
{
    public class ProcesInstalacji
    {
        public ProcesInstalacji()
        {
            Id = Guid.NewGuid();
        }

        public string System { get; set; }
        public Guid Id { get; private set; }
    }
}
