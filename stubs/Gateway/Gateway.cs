// Stand-in for the gateway application server, which can't be had here: it serves the contract
// IGatewayService over net.tcp, logs each call and answers from what it receives. Nothing runs SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmDefinBD.ServiceReference;

namespace Gateway
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class GatewayService : IGatewayService
    {
        // The providers and their rows, shared by every session of the process.
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();

        string user, company;

        /// <summary>
        /// Opens the gateway at baseAddress, under the name KNmDefinWCF.
        /// </summary>
        public static ServiceHost Open(string baseAddress)
        {
            ServiceHost host = new ServiceHost(typeof(GatewayService), new Uri(baseAddress));
            host.AddServiceEndpoint(typeof(IGatewayService), new NetTcpBinding(SecurityMode.None), "KNmDefinWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://127.0.0.1:8523/";
            ServiceHost host = Open(address);
            Console.WriteLine("Gateway stand-in listening on {0}KNmDefinWCF; Enter stops it", address);
            Console.ReadLine();
            host.Close();
        }

        void Log(string operation, params object[] arguments)
        {
            Console.WriteLine("{0} user={1} company={2}: {3}", operation, user, company, string.Join(" ", arguments.Select(Show)));
        }

        static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
        }

        void Call(string operation, params object[] arguments)
        {
            Log(operation, arguments);
            if (user == null)
                throw new FaultException(operation + ": the session has not logged in");
        }

        static List<string> Rows(string providerName)
        {
            List<string> rows;
            if (!Providers.TryGetValue(providerName, out rows))
                throw new FaultException("Unknown provider " + providerName);
            return rows;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN.FirstOrDefault());
            string name = Convert.ToString(pDataIN.ElementAtOrDefault(0)), password = Convert.ToString(pDataIN.ElementAtOrDefault(1));
            pDataOUT = new object[0];
            if (name == "" || password == "")
            {
                pStError = "Login refused: the user and password must not be empty";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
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

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            string sql = Convert.ToString(pDataIN.ElementAtOrDefault(0));
            pDataOUT = new object[] { sql };
            pStError = sql == "" ? "EjecutarSQL: the SQL text is empty" : "";
            return sql == "" ? 1 : 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (Providers)
            {
                if (!Providers.ContainsKey(ProviderName))
                    Providers[ProviderName] = new List<string>();
                Providers[ProviderName].Add(Convert.ToString(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            lock (Providers)
            {
                IEnumerable<string> rows = Rows(ProviderName).Where(row => row.Contains(CommandText));
                string[] found = (Count >= 0 ? rows.Take(Count) : rows).ToArray();
                RecsOut = found.Length;
                return string.Join("\n", found);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (Providers)
                return string.Join(",", Providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            lock (Providers)
                return Rows(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params);
            lock (Providers)
                Rows(ProviderName).RemoveAll(row => row.Contains(CommandText));
        }
    }
}
