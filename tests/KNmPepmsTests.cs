/*
 * Runs each KNmPepms job against the AppServer class hosted in this process on port 8741 and
 * checks what each call returns and what reaches the server. xUnit builds a new instance per test,
 * so every test opens its own host in the field initializer, sends console output to serverLog,
 * and Dispose aborts the host again. Most tests call LoggedIn first, because AppServer faults
 * every call but ProgramLogin until its session has a user. RestartServer drops the session to
 * drive the retry and no-retry cases.
 */
namespace KNmPepmsBD.Tests
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KNmPepmsBD;
    using Xunit;

    /// <summary>
    /// Each job through KNmPepms as the client joins it, against the stand-in server opened in this
    /// process on a fixed port; the stand-in's console lines are read back from serverLog.
    /// </summary>
    public class KNmPepmsTests : IDisposable
    {
        /// <summary>
        /// The port is shared by every test, so each test's host must be aborted before the next
        /// test opens it again.
        /// </summary>
        private const int Port = 8741;
        private ServiceHost host = AppServer.AppServer.Open(Port);
        private readonly StringWriter serverLog = new StringWriter();
        private readonly KNmPepms library = new KNmPepms();
        /// <summary>
        /// Passed by ref to the Midas calls; AS_Execute on this server replaces it with the command
        /// text.
        /// </summary>
        private object ownerData = "owner";

        public KNmPepmsTests()
        {
            // Console output is process-wide, so the lines AppServer's Log writes land in
            // serverLog, where the ReachesTheServer tests search them.
            Console.SetOut(serverLog);
        }

        private IKNmPepms Client { get { return library; } }

        private Midas.IAppServer Midas { get { return library; } }

        /// <summary>
        /// Logs in as ana; the server keeps that user for the session, so later calls pass its
        /// login check.
        /// </summary>
        private IKNmPepms LoggedIn()
        {
            Client.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            return Client;
        }

        /// <summary>Drops the session: the server is closed and opened again on the same port.</summary>
        private void RestartServer()
        {
            // The reopened host knows no user, so a later client call succeeds only if KNmPepms
            // reconnects and logs in again.
            host.Abort();
            host = AppServer.AppServer.Open(Port);
        }

        public void Dispose()
        {
            host.Abort();
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer()
        {
            Client.Set_Appserver("localhost", Port.ToString());
            object data;
            string error;

            // The server answers 0 and echoes only the user, {"ana"}.
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal("", error);

            // An empty user is refused before the session's user is set, so the server returns 1
            // with its message and ana stays logged in.
            Assert.Equal(1, Client.ProgramLogin(new object[] { "", "secreto" }, out data, out error));
            Assert.Equal("The user is missing", error);
        }

        [Fact]
        public void ProgramLogin_WithTheServerGone_ReturnsZeroWithTheFailure()
        {
            LoggedIn();
            host.Abort();
            object data;
            string error;

            // With the host gone the test expects 0, the success code, with data as the integer 0
            // and a non-empty error, so only the error text tells this case apart.
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Generic_SendsTheArrayAndDBNullAsOneEmptyString()
        {
            object data;
            // Echo returns the array's length, 2, and the same array back.
            Assert.Equal(2, LoggedIn().Generic(new object[] { "PEP001", 7 }, out data));
            Assert.Equal(new object[] { "PEP001", 7 }, data);

            // DBNull.Value is expected to go out as {""}, so the echo gives length 1 and that
            // array.
            Assert.Equal(1, Client.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            Assert.InRange(LoggedIn().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            LoggedIn().ActualizarSalidas("PEP001");
            // Log formats each argument through Show, so ActualizarSalidas("PEP001") prints
            // ActualizarSalidas(PEP001).
            Assert.Contains("ActualizarSalidas(PEP001)", serverLog.ToString());
        }

        [Fact]
        public void ActualizarSalidas_WithoutLogin_ThrowsTheFaultsText()
        {
            Client.Set_Appserver("localhost", Port.ToString());
            // Without a login the server's Call throws a FaultException; the client is expected to
            // raise it as a COMException with the fault's text unchanged.
            COMException e = Assert.Throws<COMException>(() => Client.ActualizarSalidas("PEP001"));
            Assert.Equal("ActualizarSalidas: no user has logged in to this session", e.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheServersArray()
        {
            object data;
            LoggedIn().BuscarPathProgramaArreglo(new object[] { "PEP001" }, "", "A", "ana", out data);
            Assert.Equal(new object[] { "PEP001" }, data);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_WithANonArray_ThrowsInvalidCast()
        {
            object data;
            // A plain string instead of an array; the expected message starts with the
            // InvalidCastException type name.
            COMException e = Assert.Throws<COMException>(() => LoggedIn().BuscarPathProgramaArreglo("PEP001", "", "A", "ana", out data));
            Assert.StartsWith("System.InvalidCastException", e.Message);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersResult()
        {
            Assert.Equal(2, LoggedIn().GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServer()
        {
            LoggedIn().AsignaEmpresa(new object[] { "01" });
            // The one-element array fills Log's params directly, so the line reads
            // AsignaEmpresa(01) without braces.
            Assert.Contains("AsignaEmpresa(01)", serverLog.ToString());
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServersAnswer()
        {
            object data;
            string error;
            // One statement echoed gives 1, the same array and an empty error.
            Assert.Equal(1, LoggedIn().EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void EjecutarSQL_AfterADrop_LogsInAgainAndRetries()
        {
            LoggedIn();
            // The reopened host has no user, so this passes only if the client logs in again and
            // repeats the call.
            RestartServer();
            object data;
            string error;
            Assert.Equal(1, Client.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
        }

        [Fact]
        public void Procesar_ReturnsTheServersAnswer()
        {
            object data;
            string error;
            Assert.Equal(1, LoggedIn().Procesar(new object[] { "NOMINA" }, out data, out error));
            Assert.Equal(new object[] { "NOMINA" }, data);
        }

        [Fact]
        public void Procesar_AfterADrop_ReturnsZeroWithTheFailureAndNoRetry()
        {
            LoggedIn();
            RestartServer();
            object data;
            string error;
            // Procesar is expected not to retry: the drop yields 0, data as the integer 0 and a
            // non-empty error, not an exception.
            Assert.Equal(0, Client.Procesar(new object[] { "NOMINA" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Progreso_ReturnsTheServersAnswer()
        {
            object data;
            string error;
            Assert.Equal(1, LoggedIn().Progreso(new object[] { "NOMINA" }, out data, out error));
            Assert.Equal(new object[] { "NOMINA" }, data);
        }

        [Fact]
        public void Progreso_AfterADrop_LogsInAgainAndRetries()
        {
            LoggedIn();
            RestartServer();
            object data;
            string error;
            // Unlike Procesar, Progreso is expected to log in again and retry, reaching the echo's
            // count of 1.
            Assert.Equal(1, Client.Progreso(new object[] { "NOMINA" }, out data, out error));
        }

        [Fact]
        public void AS_GetProviderNames_ReturnsTheServersNames()
        {
            LoggedIn();
            Assert.Equal("dspEmpleados,dspNomina", Midas.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetRecords_SendsCommandAndParams()
        {
            LoggedIn();
            object parameters = new object[] { "01", "02" };
            int records;
            // The server returns CommandText and sets RecsOut to the two Params elements.
            Assert.Equal("SELECT *", Midas.AS_GetRecords("dspEmpleados", -1, out records, 0, "SELECT *", ref parameters, ref ownerData));
            Assert.Equal(2, records);
            // The client is expected to hand back an empty string in the ref parameters, not the
            // array it sent.
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_GetRecords_SendsNullCommandAsEmptyAndDBNullParamsAsOneEmptyString()
        {
            LoggedIn();
            object parameters = DBNull.Value;
            int records;
            // A null command is expected to arrive as "", which the server returns, and DBNull
            // params as {""}, counted as 1 record.
            Assert.Equal("", Midas.AS_GetRecords("dspEmpleados", -1, out records, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, records);
        }

        [Fact]
        public void AS_GetRecords_AfterADrop_LogsInAgainAndRetries()
        {
            LoggedIn();
            RestartServer();
            object parameters = new object[] { "01" };
            int records;
            Assert.Equal("SELECT *", Midas.AS_GetRecords("dspEmpleados", -1, out records, 0, "SELECT *", ref parameters, ref ownerData));
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsANullReplyAsDBNull()
        {
            LoggedIn();
            int errors;
            // The server replies null with 0 errors; the client is expected to turn the null into
            // DBNull.Value.
            Assert.Equal(DBNull.Value, Midas.AS_ApplyUpdates("dspEmpleados", "delta", 0, out errors, ref ownerData));
            Assert.Equal(0, errors);
        }

        [Fact]
        public void AS_ApplyUpdates_WithAnUnknownProvider_ThrowsTheServersText()
        {
            LoggedIn();
            int errors;
            // CallProvider passes the login check, then rejects dspOtro as not among the server's
            // providers; the fault's text becomes the COMException message.
            COMException e = Assert.Throws<COMException>(() => Midas.AS_ApplyUpdates("dspOtro", "delta", 0, out errors, ref ownerData));
            Assert.Equal("AS_ApplyUpdates: unknown provider dspOtro", e.Message);
        }

        [Fact]
        public void AS_DataRequest_SendsTheArrayAndDBNullAsOneEmptyString()
        {
            LoggedIn();
            Assert.Equal("PEP001", Midas.AS_DataRequest("dspEmpleados", new object[] { "PEP001" }));
            Assert.Equal("", Midas.AS_DataRequest("dspEmpleados", DBNull.Value));
        }

        [Fact]
        public void AS_GetParams_ReturnsTheServersAnswer()
        {
            LoggedIn();
            Assert.Equal("dspNomina", Midas.AS_GetParams("dspNomina", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_ReturnsTheServersAnswer()
        {
            LoggedIn();
            Assert.Equal("row", Midas.AS_RowRequest("dspNomina", "row", 1, ref ownerData));
        }

        [Fact]
        public void AS_Execute_ReturnsTheServersOwnerData()
        {
            LoggedIn();
            object parameters = "01";
            Midas.AS_Execute("dspNomina", "UPDATE", ref parameters, ref ownerData);
            // The server writes CommandText into OwnerData, which the client is expected to copy
            // back into the ref field.
            Assert.Equal("UPDATE", ownerData);
        }

        [Fact]
        public void AS_Execute_AfterADrop_ThrowsWithNoRetry()
        {
            LoggedIn();
            RestartServer();
            object parameters = "01";
            // AS_Execute is expected not to retry after the drop and to throw the failure as a
            // COMException.
            Assert.Throws<COMException>(() => Midas.AS_Execute("dspNomina", "UPDATE", ref parameters, ref ownerData));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            LoggedIn();
            library.Dispose();
            object data;
            // After Dispose the channel is expected to be unusable, so any call fails as a
            // COMException.
            Assert.Throws<COMException>(() => Client.Generic(new object[] { "PEP001" }, out data));
        }
    }
}
