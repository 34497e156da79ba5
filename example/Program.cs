// Does the desktop client's part: Example.exe host port user password
namespace Example
{
    using System;
    using KNmPepmsBD;

    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both Set_Appserver arguments pass through unchanged: args[0] is the host and args[1]
            // the port.
            IKNmPepms client = new KNmPepms();
            client.Set_Appserver(args[0], args[1]);

            object data;
            string error;
            // args[2] and args[3] go as user and password; only a result of 0 lets the date and
            // provider-name calls run.
            int result = client.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine(result + " " + error);
            if (result == 0)
            {
                Console.WriteLine(client.BuscarFechaServidor());
                Console.WriteLine(((Midas.IAppServer)client).AS_GetProviderNames());
            }
            ((IDisposable)client).Dispose();
            // Exit code is 0 when login returned 0, otherwise 1.
            return result == 0 ? 0 : 1;
        }
    }
}
