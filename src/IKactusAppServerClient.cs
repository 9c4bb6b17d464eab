/*
 * Declares the COM-visible contract, under a fixed GUID, that KactusAppServerClient implements:
 * Set_Appserver builds the connection, ProgramLogin logs in, and the remaining methods forward
 * program and data requests to the server.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;


namespace KactusAppServer
{
    [Guid("3BABE7D4-649F-4463-96F7-CFE7D028BA4D")]
    [ComVisible(true)]
    public interface IKactusAppServerClient
    {

        //METODOS NECESARIOS PARA INICIAR EL SERVIDOR
        void Set_Appserver(String valueA, String valueB);
        /// <summary>
        /// Returns the server's login code. The implementation treats 1 as failure when it replays
        /// a login, and returns 0 with the error text when the connection is lost.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        //METODOS DEL KactusAppServer
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
