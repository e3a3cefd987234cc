/*
 * Runs xUnit tests that open a GatewayService host on a fixed loopback port, copy console output
 * into a string to read the host's call log, and drive one KNmDefin object per test. The field
 * initializers and constructor run for each test, and Dispose disposes the object before closing
 * the host. Most tests log in first, since the gateway faults every call but ProgramLogin until a
 * user is set.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Gateway;
using KNmDefinBD;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test opens the stand-in gateway on a loopback port and drives KNmDefin as a COM client does.
    /// </summary>
    public class KNmDefinTests : IDisposable
    {
        const string Address = "net.tcp://127.0.0.1:8524/";
        /// <summary>
        /// Not readonly because the reconnect test replaces it with a new host on the same address.
        /// </summary>
        ServiceHost host = GatewayService.Open(Address);
        readonly StringWriter log = new StringWriter();
        readonly KNmDefin server = new KNmDefin();
        object owner, loginOut;
        string error;
        int count;

        public KNmDefinTests()
        {
            // The gateway logs each call to the console with the session's user and company, so
            // tests can search this text.
            Console.SetOut(log);
            server.Set_Appserver(Address, "KNmDefinWCF");
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        int Login(string password)
        {
            return server.ProgramLogin(new object[] { "ana", password }, out loginOut, out error);
        }

        [Fact]
        public void ProgramLoginConnectsAndLogsIn()
        {
            // An empty password gets code 1 and a refusal; a nonempty one gets 0 and echoes the
            // user name.
            Assert.Equal(1, Login(""));
            Assert.Contains("Login refused", error);
            Assert.Equal(0, Login("secret"));
            Assert.Equal(new object[] { "ana" }, loginOut);
        }

        [Fact]
        public void GenericSendsItemsAndDBNullAsEmptyText()
        {
            Login("secret");
            object output;
            Assert.Equal(2, server.Generic(new object[] { "a", 2 }, out output));
            Assert.Equal(new object[] { "a", 2 }, output);
            // DBNull is expected to arrive as one empty string, which the gateway echoes and
            // counts.
            Assert.Equal(1, server.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "" }, output);
        }

        [Fact]
        public void BuscarFechaServidorGivesTheGatewaysDate()
        {
            Login("secret");
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaReachTheGateway()
        {
            Login("secret");
            server.ActualizarSalidas("NM01");
            server.AsignaEmpresa(new object[] { "07" });
            // Company is still empty in both lines because the gateway logs before AsignaEmpresa
            // stores it; Show prints the array in braces.
            Assert.Contains("ActualizarSalidas user=ana company=: NM01", log.ToString());
            Assert.Contains("AsignaEmpresa user=ana company=: {07}", log.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArregloGivesOnePathEachProgram()
        {
            Login("secret");
            object output;
            server.BuscarPathProgramaArreglo(new object[] { "NMNOMINA", "NMCONTA" }, "", "A", "ana", out output);
            Assert.Equal(new object[] { "NMNOMINA.exe", "NMCONTA.exe" }, output);
        }

        [Fact]
        public void GenerarRMTCountsWhatWasSent()
        {
            Login("secret");
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLGivesTheResultOrTheError()
        {
            Login("secret");
            object output;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out output, out error));
            Assert.Equal(new object[] { "SELECT 1" }, output);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out output, out error));
            Assert.Contains("SQL text is empty", error);
        }

        [Fact]
        public void AppServerCallsStoreAndReadRows()
        {
            Login("secret");
            // Rows are the text of each delta, kept in order in a list shared by the whole
            // process; a null result is expected back as DBNull.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", "1;Ana", 0, out count, ref owner));
            server.AS_ApplyUpdates("Clientes", "2;Luis", 0, out count, ref owner);
            object parameters = DBNull.Value;
            // Count -1 takes every row, and a null command text is expected to match all of them.
            Assert.Equal("1;Ana\n2;Luis", server.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref owner));
            Assert.Equal(2, count);
            parameters = "p";
            Assert.Equal("2;Luis", server.AS_GetRecords("Clientes", -1, out count, 0, "Luis", ref parameters, ref owner));
            Assert.Equal("", parameters);
            Assert.Contains("Clientes", (string)server.AS_GetProviderNames());
            Assert.Equal("", server.AS_DataRequest("Clientes", DBNull.Value));
            // AS_GetParams counts the provider's rows; AS_Execute then removes the one containing
            // Ana, leaving 1.
            Assert.Equal(2, server.AS_GetParams("Clientes", ref owner));
            Assert.Equal("r", server.AS_RowRequest("Clientes", "r", 0, ref owner));
            server.AS_Execute("Clientes", "Ana", ref parameters, ref owner);
            Assert.Equal(1, server.AS_GetParams("Clientes", ref owner));
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            // Disposing an object that never connected is expected to succeed; after disposing a
            // connected one, calls are expected to throw COMException.
            new KNmDefin().Dispose();
            Login("secret");
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        [Fact]
        public void AS_GetRecordsReconnectsAndReplaysTheLogin()
        {
            Login("secret");
            server.AS_ApplyUpdates("Reconnect", "row", 0, out count, ref owner);
            // Reopening the host ends the session, so the new one has no user and the call faults
            // unless the client logs in again; the row survives in the static providers.
            host.Close();
            host = GatewayService.Open(Address);
            object parameters = DBNull.Value;
            Assert.Equal("row", server.AS_GetRecords("Reconnect", -1, out count, 0, "", ref parameters, ref owner));
        }

        [Fact]
        public void GatewayFaultReachesTheCallerWithItsText()
        {
            Login("secret");
            object parameters = DBNull.Value;
            // The gateway's FaultException text is expected to reach the caller inside a
            // COMException message.
            COMException fault = Assert.Throws<COMException>(() => server.AS_GetRecords("Unknown", -1, out count, 0, "", ref parameters, ref owner));
            Assert.Contains("Unknown provider Unknown", fault.Message);
        }
    }
}
