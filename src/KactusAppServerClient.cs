/*
 * Exposes a WCF channel to COM callers as a registered class that implements both
 * IKactusAppServerClient and Midas.IAppServer. Each call is forwarded to one shared IAppServerWcf
 * channel, and WCF exceptions are turned into COMException. Set_Appserver must run first to build
 * the channel and record host and port, and ProgramLogin then records its input. For some calls, a
 * lost connection (and in two of them, a timeout) makes InicializaServer rebuild the channel from
 * the saved endpoint and replay the saved login, and the call is repeated once. Other calls report
 * those failures using the inactivity text in Message, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusAppServer.ServiceReference;
using KactusDiscovery;


namespace KactusAppServer
{
      /// <summary>
      /// AutoDual generates a class interface for both late- and early-bound COM clients, so the
      /// public methods of this class form its COM surface, registered under this GUID and ProgId.
      /// </summary>
      [ClassInterface(ClassInterfaceType.AutoDual)]
      [Guid("5F25FB9E-250B-480F-A5EF-558A982AFDDC")]
      [ComVisible(true)]
      [ProgId("KNmPreUlBD.KNmPreUl")]

      public class KactusAppServerClient : IKactusAppServerClient, Midas.IAppServer, IDisposable
      {
        /// <summary>
        /// Shared channel used by every call. It is null until Set_Appserver runs and is replaced
        /// on each reconnect. A call made while it is null fails with NullReferenceException, which
        /// the general catch turns into a COMException.
        /// </summary>
        private IAppServerWcf com;
        /// <summary>
        /// Text appended after the exception type name when a timeout or lost connection is
        /// reported instead of retried.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        // METODOS VARIABLES QUE INICIALIZAN EL SERVER
        private Object g_data_in;
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Host and port saved by Set_Appserver and reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private String g_host;
        private String g_port;


        #region IAppServer Members

       /// <summary>
       /// Retries once after a reconnect on a lost connection. A timeout is reported, not retried,
       /// since the server may have applied the delta. A failure during the retry is not caught
       /// here and reaches the caller unconverted.
       /// </summary>
       public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object RESULT;
            try
            {
                RESULT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (RESULT == null) return System.DBNull.Value; else return RESULT;

            }
            catch (System.ServiceModel.FaultException e)
            {
                // The service's fault text is passed on alone, without the exception type name.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                RESULT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RESULT == null) return System.DBNull.Value; else return RESULT;

            }
            catch (System.TimeoutException e)
            {
                // Type name and Message are joined with no separator here, while the methods from
                // BuscarFechaServidor onward insert two spaces between them.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Adapts inputs to the service contract, which takes Params as object[]. A null
        /// CommandText becomes an empty string, and DBNull Params becomes an empty string. Any
        /// non-array value is then wrapped in a one-element array, while an object[] is passed
        /// through; for example, DBNull yields an array holding one empty string, and 7 yields [7].
        /// Both a lost connection and a timeout lead to one reconnect and retry. A failure inside
        /// that retry escapes without conversion.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] Params1;

            if (Params is object[] && !(Params is System.DBNull))
            {
                Params1 = (object[])Params;
            }
            else
            {
                Params1 = new object[1];
                Params1[0] = Params;
            }
            object RESULT;

            try
            {
                RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                // The caller's ref Params always comes back as an empty string; the array the
                // service returns stays in Params1.
                Params = "";
                return RESULT;
            }
            catch (System.ServiceModel.FaultException e)
            {

                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return RESULT;
            }
            catch (System.TimeoutException)
            {
                // Unlike most calls here, a timeout is also retried, so the request is sent a
                // second time after the reconnect and login replay.
                InicializaServer();
                RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params1, ref OwnerData);
                Params = "";
                return RESULT;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. DBNull becomes a one-element array holding an empty
        /// string. Any other non-array value makes the cast throw InvalidCastException before the
        /// try, so that error is not converted to COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] Data2;
            if (!(Data is System.DBNull))
            {
                Data2 = (object[])Data;
            }
            else
            {
                Data2 = new object[1];
                Data2[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.ServiceModel.FaultException e)
            {

                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // InicializaServer throws COMException if the replayed login returns 1, in which
                // case no retry is made.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same reconnect-and-retry-once pattern as AS_DataRequest, without input handling; a
        /// timeout is reported with Message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {

                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by ref straight through, so values set by the service reach the
        /// caller on both the first attempt and the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as given; a lost connection is retried once after reconnecting, and a
        /// timeout is reported.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This is the only Midas member with no retry. A lost connection becomes a COMException
        /// carrying just the WCF message, without the type name or Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion
        /// <summary>
        /// Host and port are recorded before the channel is built, so InicializaServer always
        /// reconnects to the last endpoint given here.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;
            // The channel being replaced, usually faulted, is aborted so its resources are released.
            if (com != null) ((IClientChannel)this.com).Abort();
            // The new channel replaces the old one for every later call on this instance.
            com = new ServiceWrapper<IAppServerWcf>(valueA, valueB).Channel;
        }
        #region METODOS QUE INICIALIZAN EL SERVIDOR

        /// <summary>
        /// The channel is rebuilt before the login is replayed because ProgramLogin calls through
        /// com. A replayed login returning 1 is thrown with the server's error text. Any other
        /// value, including the 0 that ProgramLogin returns on a lost connection or timeout, lets
        /// the caller go ahead with its retry. If ProgramLogin never ran, g_data_in is null and
        /// null is sent as the login input.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Returns the service's login code and outputs. A lost connection or timeout does not
        /// throw: it returns 0, sets p_data_out to the integer 0 and p_txtError to the exception
        /// message, so a 0 result alone does not show whether the server was reached. Faults and
        /// other errors, including a p_data_in that is not an object[], become COMException.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Saved before the cast on every call, so InicializaServer replays the most recent
                // login input.
                g_data_in = p_data_in;
                Object[] Data1 = (Object[])p_data_in;
                Object[] Data2;

                int RESULT = this.com.ProgramLogin(Data1, out Data2, out p_txtError);
                p_data_out = Data2;
                return RESULT;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        #endregion
        /// <summary>
        /// DBNull input becomes a one-element array holding an empty string; other input must be
        /// object[]. The cast sits outside the try, so a mismatch throws InvalidCastException
        /// unconverted. There is no retry: a lost connection and a timeout are both reported as the
        /// type name followed by Message.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] Data1;
            if (pDataIN is System.DBNull)
            {
                Data1 = new Object[1];
                Data1[0] = "";
            }
            else
            {
                Data1 = (Object[])pDataIN;
            }
            try
            {
                // Data1 is reused as the out argument, so after the call it holds the server's
                // output array, not the input.
                int RESULT = com.Generic(Data1, out Data1);
                pDataOUT = Data1;
                return RESULT;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// No retry. Every failure other than a fault carries the type name and two spaces before
        /// the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The program code is forwarded as given, with the same no-retry error handling as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
                return;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma surfaces as a COMException whose
        /// text starts with System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] Data1 = (Object[])pArrPrograma;
                com.BuscarPathProgramaArreglo(Data1, pStParams, pStTipUsua, pStCodUsua, out Data1);
                pDataOUT = Data1;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged, with the same cast and error handling as
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {

            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pDataIN must be object[]; a mismatch is reported as a COMException like any other
        /// non-fault error.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
                return;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Like AS_GetRecords, this retries once after a lost connection or a timeout. Any other
        /// failure, including a non-array pDataIN, becomes a COMException with the type name; a
        /// failure during the retry escapes unconverted.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {

            try
            {
                Object[] Data1 = (Object[])pDataIN;
                int RESULT = com.EjecutarSQL(Data1, out Data1, out pStError);
                pDataOUT = Data1;
                return RESULT;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The array is cast again because the Data1 declared in the try block is out of
                // scope here.
                Object[] Data1 = (Object[])pDataIN;
                int RESULT = com.EjecutarSQL(Data1, out Data1, out pStError);
                pDataOUT = Data1;
                return RESULT;

            }
            catch (System.TimeoutException)
            {

                InicializaServer();
                Object[] Data1 = (Object[])pDataIN;
                int RESULT = com.EjecutarSQL(Data1, out Data1, out pStError);
                pDataOUT = Data1;
                return RESULT;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; otherwise
        /// Close ends the session in an orderly way.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // properly close the connection
                if (((IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted) ((IClientChannel)this.com).Abort(); else((IClientChannel)this.com).Close();
            }
        }

        #endregion
      }
}
