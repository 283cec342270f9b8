/*
 * WCF contract letting a client ask whether a version string needs updating and then fetch the
 * update file.
 */
using System;
using System.ServiceModel;

namespace UslugaAktualizacji.KlientAktualizacji
{
    [ServiceContract]
    public interface IKlientAktualizacji
    {
        [OperationContract]
        Boolean CzyWymagaAktualizacji(String wersjaAktualna);

        [OperationContract]
        PlikAktualizacji PobierzAktualizacje();
    }
}
