using System;
using System.Net.Security;
using System.ServiceModel;

namespace KactusAppServer.ServiceReference
{
  [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPreUlWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
  public interface IAppServerWcf {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPreUlWCF/AS_ApplyUpdatesResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPreUlWCF/AS_GetRecordsResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPreUlWCF/AS_DataRequestResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_DataRequest(string ProviderName, object[] Data);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPreUlWCF/AS_GetProviderNamesResponse")]
    object AS_GetProviderNames();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPreUlWCF/AS_GetParamsResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_GetParams(string ProviderName, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPreUlWCF/AS_RowRequestResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AS_Execute", ReplyAction="http://kactus/IKNmPreUlWCF/AS_ExecuteResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/ProgramLogin", ReplyAction="http://kactus/IKNmPreUlWCF/ProgramLoginResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/Generic", ReplyAction="http://kactus/IKNmPreUlWCF/GenericResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int Generic(object[] pDataIN, out object[] pDataOUT);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPreUlWCF/BuscarFechaServidorResponse")]
    System.DateTime BuscarFechaServidor();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPreUlWCF/ActualizarSalidasResponse")]
    void ActualizarSalidas(string pStCodProg);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPreUlWCF/BuscarPathProgramaArregloResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPreUlWCF/GenerarRMTResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int GenerarRMT(object[] pDataIN);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPreUlWCF/AsignaEmpresaResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void AsignaEmpresa(object[] pDataIN);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPreUlWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmPreUlWCF/EjecutarSQLResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
  }
}
