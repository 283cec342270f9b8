/*
 * Adds no fields; only its runtime type sets it apart from other process messages.
 */
using System;

namespace UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji
{
    [System.Serializable]
    public class InstalacjaOk : KomunikatProcesuInstalacji
    {
    }
}
