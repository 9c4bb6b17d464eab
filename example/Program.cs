// Does what a COM caller does after CreateObject("KNmPreUlBD.KNmPreUl"):
// Example.exe HOST PORT USER PASSWORD
using System;
using KactusAppServer;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            KactusAppServerClient client = new KactusAppServerClient();
            try
            {
                // The host and port come from the first two arguments; with fewer than four
                // arguments an index here or at the login throws, and the finally block still
                // disposes the client.
                client.Set_Appserver(args[0], args[1]);
                Object dataOut;
                String error;
                int result = client.ProgramLogin(new Object[] { args[2], args[3] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + result + " " + error);
                if (result != 0)
                {
                    // A refused login exits with 1 without making the other calls.
                    return 1;
                }
                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
                client.AsignaEmpresa(new Object[] { "01" });
                int items = client.Generic(new Object[] { "nomina", "2026" }, out dataOut);
                Console.WriteLine("Generic: " + items + " {" + String.Join(", ", (Object[])dataOut) + "}");
                int errors;
                Object ownerData = null;
                client.AS_ApplyUpdates("dspEmpleados", "<DATAPACKET>1 Ana</DATAPACKET>", -1, out errors, ref ownerData);
                int records;
                Object parameters = DBNull.Value;
                Object packets = client.AS_GetRecords("dspEmpleados", -1, out records, 0, "", ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + records + " " + packets);
                return 0;
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}
