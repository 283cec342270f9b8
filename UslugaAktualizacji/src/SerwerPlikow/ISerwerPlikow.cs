/*
 * WCF contract for fetching a file in partitions by system, name and version, with a requested
 * partition size that defaults to 2048. The file also declares an event delegate for added
 * partitions.
 */
using System;
using System.ServiceModel;

namespace UslugaAktualizacji.SerwerPlikow
{
    [ServiceContract]
    public interface ISerwerPlikow
    {
        [OperationContract]
        PartycjonowanyPlik PobierzPartycjonowanyPlik(String system, String nazwa, String wersja,
            Int64 zadanaWielkoscPartycji = 2048);

        [OperationContract]
        PartycjaPliku PobierzPartycjePliku(ZadaniePartycjiPliku zadanie);

    }

    public delegate void ZdarzenieDodaniaPartycji(Object sender, ZdarzenieDodaniaPartycjiEventArgs e);
}
