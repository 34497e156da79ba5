// Plain stand-in for the application server behind IAppServerWcfContract: a WCF service on net.tcp
// that keeps the login of each session and hands each request's own values back.
namespace AppServer
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using KNmPepmsBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerWcfContract
    {
        private static readonly string[] Providers = { "dspEmpleados", "dspNomina" };
        private string user;

        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("AppServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IAppServerWcfContract), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }

        private static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "{" + string.Join(", ", array.Select(Show)) + "}";
        }

        private static void Log(string operation, params object[] arguments)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", arguments.Select(Show)) + ")");
        }

        private void Call(string operation, params object[] arguments)
        {
            Log(operation, arguments);
            if (user == null)
                throw new FaultException(operation + ": no user has logged in to this session");
        }

        private void CallProvider(string operation, string providerName, params object[] arguments)
        {
            Call(operation, new object[] { providerName }.Concat(arguments).ToArray());
            if (!Providers.Contains(providerName))
                throw new FaultException(operation + ": unknown provider " + providerName);
        }

        private static int Echo(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            string name = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "The user is missing";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            return Echo(pDataIN, out pDataOUT, out _);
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
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            return Echo(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Procesar", pDataIn);
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Progreso", pDataIn);
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", Providers);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CallProvider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return CommandText;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CallProvider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CallProvider("AS_DataRequest", ProviderName, Data);
            return Data[0];
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CallProvider("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CallProvider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CallProvider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }
    }
}
