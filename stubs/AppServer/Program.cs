// Plain stand-in for the application server, which is the larger program's own and can't be had
// here. `mono AppServer.exe PORT` serves IKGnSclavWCF at net.tcp://localhost:PORT/, one instance
// per session; it prints a line per call and answers with what the call sent and the session's user.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KGnSclavBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Program : IKGnSclavWCF
    {
        private string user;

        static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + args[0] + "/";
            ServiceHost host = new ServiceHost(typeof(Program));
            host.AddServiceEndpoint(typeof(IKGnSclavWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Prints the call and refuses it before login; the answer is the call and the user.</summary>
        private string Call(string operation, params object[] args)
        {
            string line = operation + "(" + string.Join(", ", args.Select(Show)) + ")";
            Console.WriteLine(line);
            if (user == null && operation != "ProgramLogin")
            {
                throw new FaultException("this session has not logged in");
            }
            return line + " for " + user;
        }

        private static string Show(object value)
        {
            object[] array = value as object[];
            return array != null ? "{" + string.Join(", ", array.Select(Show)) + "}" : value == null ? "null" : "'" + value + "'";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", (object)pDataIN);
            string name = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (name == "")
            {
                pStError = "the user name is empty";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Call("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Call("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Call("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Call("Generic", (object)pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Call("EjecutarSQL", (object)pDataIN) };
            pStError = "";
            return pDataIN.Length;
        }
    }
}
