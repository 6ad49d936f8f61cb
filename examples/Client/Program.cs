// Does the COM client's part: `mono Client.exe HOST PORT USER` creates KGnSclav (ProgId
// KGnSclavBD.KGnSclav), connects, logs in and makes a few calls, printing each answer.
using System;
using KGnSclavBD;
using Midas;

namespace Client
{
    class Program
    {
        static void Main(string[] args)
        {
            KGnSclav server = new KGnSclav();
            server.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            int code = server.ProgramLogin(new object[] { args[2] }, out data, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + string.Join(",", (object[])data) + " " + error);
            if (code == 0)
            {
                IAppServer appServer = server;
                int recsOut;
                object parameters = new object[] { 7, "x" }, ownerData = null;
                Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
                Console.WriteLine("AS_GetRecords: " + appServer.AS_GetRecords("Clientes", -1, out recsOut, 0, "select * from clientes", ref parameters, ref ownerData) + ", RecsOut " + recsOut);
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            }
            server.Dispose();
        }
    }
}
