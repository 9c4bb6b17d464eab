// Stand-in for the app server, which can't be had here: a plain WCF service behind IAppServerWcf,
// one instance a session, that prints each call it gets and answers from what it receives and
// from the session's state (its company and an in-memory store of providers' data packets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusAppServer.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerWcf
    {
        /// <summary>
        /// The user and password pairs that ProgramLogin accepts.
        /// </summary>
        public static Dictionary<string, string> Users = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> providers = new Dictionary<string, List<string>>();
        private string company = "";

        /// <summary>
        /// Prints the call with its arguments and returns that text.
        /// </summary>
        private static string Said(string call, params object[] args)
        {
            string text = call + "(" + Text(args) + ")";
            Console.WriteLine(text);
            return text;
        }

        private static string Text(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : string.Join(", ", items.Select(Text));
        }

        /// <summary>
        /// The provider's stored packets, or none; reading stores no name.
        /// </summary>
        private List<string> Packets(string ProviderName)
        {
            List<string> packets;
            return providers.TryGetValue(ProviderName, out packets) ? packets : new List<string>();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Said("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            providers[ProviderName] = Packets(ProviderName).Concat(new[] { Text(Delta) }).ToList();
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Said("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            List<string> packets = Packets(ProviderName);
            packets = Count >= 0 ? packets.Take(Count).ToList() : packets;
            RecsOut = packets.Count;
            return string.Join("\n", packets);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Said("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Said("AS_GetProviderNames");
            return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Said("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Said("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Said("AS_Execute", ProviderName, CommandText, Params);
            if (Packets(ProviderName).Count == 0)
            {
                throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Said("ProgramLogin", pDataIN[0]);
            string user = Text(pDataIN[0]);
            string password;
            if (Users.TryGetValue(user, out password) && password == Text(pDataIN[1]))
            {
                pDataOUT = new object[] { user };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave no valida: " + user;
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Said("Generic", pDataIN);
            pDataOUT = new object[] { company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Said("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Said("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Said("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(item => (object)(pStCodUsua + "/" + Text(item) + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Said("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Said("AsignaEmpresa", pDataIN);
            company = Text(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Said("EjecutarSQL", pDataIN);
            if (string.IsNullOrWhiteSpace(Text(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
