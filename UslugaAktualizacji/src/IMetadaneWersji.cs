/*
 * WCF contract returning, for a given system name, its newest version marker and its version
 * schemas.
 */
using System;
using System.ServiceModel;

namespace UslugaAktualizacji
{
    [ServiceContract]
    public interface IMetadaneWersji
    {
        [OperationContract]
        WersjaWewnetrzna PobierzOznaczenieNajnowszejWersji(String system);

        [OperationContract]
        SchematyWersji PobierzSchematyWersjiSystemu(String system);

    }
}
