using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppServer;
using KactusAppServer;
using Xunit;

namespace KactusAppServer.Tests
{
    /// <summary>
    /// Drives KactusAppServerClient as a COM caller does, against the app server stand-in hosted
    /// in process on a free loopback port.
    /// </summary>
    public class KactusAppServerClientTests : IDisposable
    {
        /// <summary>
        /// Loopback port chosen in the constructor; RestartServer reopens on the same one, so the
        /// address the client holds stays valid.
        /// </summary>
        private readonly string port;
        private ServiceHost host;
        private readonly KactusAppServerClient client = new KactusAppServerClient();

        public KactusAppServerClientTests()
        {
            // Binding to port 0 makes the system pick a free port, which is read and released so
            // the service host can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            AppServerService.Users = new Dictionary<string, string> { { "ana", "secreto" } };
            host = Program.Start(port);
            client.Set_Appserver("localhost", port);
        }

        public void Dispose()
        {
            client.Dispose();
            // Abort drops the host at once, without the graceful close that would wait on open
            // sessions.
            host.Abort();
        }

        private int Login(string password, out object dataOut, out string error)
        {
            return client.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
        }

        private void Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login("secreto", out dataOut, out error));
        }

        /// <summary>
        /// The stand-in's console: it holds the server for two seconds after each AS_ApplyUpdates
        /// it prints, so the client's reply times out while the delta is still applied.
        /// </summary>
        private class SlowApplyUpdates : StringWriter
        {
            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                if (value.StartsWith("AS_ApplyUpdates")) Thread.Sleep(2000);
            }
        }

        private void RestartServer()
        {
            host.Abort();
            host = Program.Start(port);
        }

        [Fact]
        public void ProgramLoginReturnsTheServersAnswer()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login("secreto", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal(1, Login("mala", out dataOut, out error));
            Assert.Equal("Usuario o clave no valida: ana", error);
        }

        [Fact]
        public void MidasReadsReachTheServer()
        {
            Login();
            int errors;
            object owner = null;
            client.AS_ApplyUpdates("dspA", "p1", -1, out errors, ref owner);
            client.AS_ApplyUpdates("dspA", "p2", -1, out errors, ref owner);
            // Both updates use dspA, so it is listed once.
            Assert.Equal("dspA", client.AS_GetProviderNames());
            int records;
            // DBNull, a scalar and an array cover the shapes a COM caller may pass as Params.
            foreach (object given in new object[] { DBNull.Value, 5, new object[] { "x", 7 } })
            {
                object parameters = given;
                // Count 1 takes only the first of the two stored packets.
                Assert.Equal("p1", client.AS_GetRecords("dspA", 1, out records, 0, null, ref parameters, ref owner));
                Assert.Equal(1, records);
                // Whatever shape went in, Params comes back as an empty string.
                Assert.Equal("", parameters);
            }
            owner = "o";
            Assert.Equal("AS_GetParams(dspA, o)", client.AS_GetParams("dspA", ref owner));
            Assert.Equal("AS_RowRequest(dspA, r, 2, o)", client.AS_RowRequest("dspA", "r", 2, ref owner));
            Assert.Equal("AS_DataRequest(dspA, )", client.AS_DataRequest("dspA", DBNull.Value));
            Assert.Equal("AS_DataRequest(dspA, a, 1)", client.AS_DataRequest("dspA", new object[] { "a", 1 }));
        }

        [Fact]
        public void MidasWritesReachTheServer()
        {
            Login();
            int errors;
            object owner = null;
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("dspA", "p1", -1, out errors, ref owner));
            Assert.Equal(0, errors);
            int records;
            object parameters = DBNull.Value;
            Assert.Equal("p1", client.AS_GetRecords("dspA", -1, out records, 0, "", ref parameters, ref owner));
            object executeParams = "";
            // This succeeds only because dspA now holds a packet; an empty provider faults, as
            // ServerFaultIsReportedAndNotRetried shows.
            client.AS_Execute("dspA", "UPDATE A", ref executeParams, ref owner);
            TextWriter console = Console.Out;
            Console.SetOut(new SlowApplyUpdates());
            ((IContextChannel)typeof(KactusAppServerClient).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
            try
            {
                // A reply that times out is reported, not sent again, so the delta is applied once.
                Assert.Throws<COMException>(() => client.AS_ApplyUpdates("dspA", "p2", -1, out errors, ref owner));
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave later writes stalling.
                Console.SetOut(console);
            }
        }

        [Fact]
        public void GenericAnswersWithTheAssignedCompany()
        {
            Login();
            client.AsignaEmpresa(new object[] { "01" });
            object dataOut;
            Assert.Equal(2, client.Generic(new object[] { "a", 3 }, out dataOut));
            Assert.Equal(new object[] { "01", "a", 3 }, (object[])dataOut);
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "01", "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersDate()
        {
            Login();
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsThePaths()
        {
            Login();
            client.ActualizarSalidas("NOM001");
            object dataOut;
            client.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "-p", "A", "ana", out dataOut);
            // Each path is user, slash, program, .exe, then the parameters: ana with NOM001 and -p
            // gives ana/NOM001.exe -p.
            Assert.Equal(new object[] { "ana/NOM001.exe -p", "ana/NOM002.exe -p" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMTReturnsTheServersCount()
        {
            Login();
            Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLReturnsTheItemsOrTheError()
        {
            Login();
            object dataOut;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1", "x" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "x" }, (object[])dataOut);
            // A whitespace-only statement is refused with code 1 and the error text; any other
            // statement is echoed back with 0.
            Assert.Equal(1, client.EjecutarSQL(new object[] { " " }, out dataOut, out error));
            Assert.Equal("La sentencia SQL esta vacia", error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login();
            client.Dispose();
            // After Dispose a call fails with COMException instead of reconnecting as in
            // RetriedCallsReconnectAndReplayTheLogin.
            Assert.Throws<COMException>(() => client.GenerarRMT(new object[] { "a" }));
        }

        [Fact]
        public void RetriedCallsReconnectAndReplayTheLogin()
        {
            Login();
            // The restart drops the session the login was made in, so the next calls succeed only
            // if the client opens a new channel and logs in again.
            RestartServer();
            int records;
            object parameters = DBNull.Value;
            object owner = null;
            // The new session's store is empty, so the read gives an empty string and 0 records.
            Assert.Equal("", client.AS_GetRecords("dspA", -1, out records, 0, "", ref parameters, ref owner));
            Assert.Equal(0, records);
            RestartServer();
            object dataOut;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            // With no users the replayed login is refused, and its error text becomes the
            // COMException message.
            AppServerService.Users = new Dictionary<string, string>();
            RestartServer();
            COMException e = Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal("Usuario o clave no valida: ana", e.Message);
        }

        [Fact]
        public void ServerFaultIsReportedAndNotRetried()
        {
            Login();
            client.AsignaEmpresa(new object[] { "01" });
            object parameters = "";
            object owner = null;
            COMException e = Assert.Throws<COMException>(() => client.AS_Execute("dspVacio", "UPDATE A", ref parameters, ref owner));
            Assert.Equal("El proveedor dspVacio no tiene datos", e.Message);
            object dataOut;
            client.Generic(new object[] { "a" }, out dataOut);
            // Company 01 is still in the answer after the fault, so the client keeps working in a
            // session that holds it.
            Assert.Equal("01", ((object[])dataOut)[0]);
        }

        [Fact]
        public void BadCallsThrowCOMException()
        {
            object dataOut;
            string error;
            // A client that was never given a server address fails with COMException.
            Assert.Throws<COMException>(() => new KactusAppServerClient().GenerarRMT(new object[] { "a" }));
            // A login input that is a string instead of an array is also reported as COMException.
            Assert.Throws<COMException>(() => client.ProgramLogin("ana", out dataOut, out error));
        }
    }
}
