using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KGnSclavBD.Tests
{
    /// <summary>The jobs of KGnSclav, used as the COM client does, against one stand-in server.</summary>
    public class KGnSclavTests : IClassFixture<StandIn>, IDisposable
    {
        /// <summary>
        /// The shared fixture, also used to read what the server printed.
        /// </summary>
        private readonly StandIn server;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test has a fresh KGnSclav. Because
        /// the server keeps its user per session, that client starts in a session that has not
        /// logged in.
        /// </summary>
        private readonly KGnSclav sclav = new KGnSclav();
        private readonly IAppServer appServer;

        public KGnSclavTests(StandIn server)
        {
            this.server = server;
            sclav.Set_Appserver("localhost", server.Port);
            // The AS_ members are called through IAppServer, the interface the COM client uses for
            // them.
            appServer = sclav;
        }

        public void Dispose()
        {
            sclav.Dispose();
        }

        private void Login()
        {
            object data;
            string error;
            Assert.Equal(0, sclav.ProgramLogin(new object[] { "ana" }, out data, out error));
        }

        [Fact]
        public void ProgramLogin_AcceptsUser_RefusesEmptyName_RejectsNonArray()
        {
            object data;
            string error;
            Assert.Equal(1, sclav.ProgramLogin(new object[] { "" }, out data, out error));
            Assert.Equal("the user name is empty", error);
            Assert.Equal(0, sclav.ProgramLogin(new object[] { "ana" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            // A plain string in place of the object array surfaces as a COMException.
            Assert.Throws<COMException>(() => sclav.ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void CallBeforeLogin_ReportsServerFault()
        {
            COMException e = Assert.Throws<COMException>(() => appServer.AS_GetProviderNames());
            Assert.Equal("this session has not logged in", e.Message);
        }

        [Fact]
        public void Generic_SendsDBNullAsEmptyString()
        {
            Login();
            object data;
            Assert.Equal(2, sclav.Generic(new object[] { "a", 1 }, out data));
            Assert.Equal(new object[] { "Generic({'a', '1'}) for ana" }, data);
            // DBNull reaches the server as a one-element array holding an empty string, hence the
            // count 1 and {''}.
            Assert.Equal(1, sclav.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "Generic({''}) for ana" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerDate()
        {
            Login();
            Assert.InRange(sclav.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesServer()
        {
            Login();
            sclav.ActualizarSalidas("P-ActualizarSalidas");
            // The call returns nothing, so the test looks for the printed line; Printed polls
            // because the server's output is read asynchronously.
            Assert.True(server.Printed("ActualizarSalidas('P-ActualizarSalidas')"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsServerData_ReportsOtherErrorWithTypeName()
        {
            Login();
            object data;
            sclav.BuscarPathProgramaArreglo(new object[] { "P1" }, "x", "A", "7", out data);
            Assert.Equal(new object[] { "BuscarPathProgramaArreglo({'P1'}, 'x', 'A', '7') for ana" }, data);
            COMException e = Assert.Throws<COMException>(() => sclav.BuscarPathProgramaArreglo("P1", "x", "A", "7", out data));
            // The message starts with the exception type's full name and two spaces; only that
            // prefix is checked.
            Assert.StartsWith("System.InvalidCastException  ", e.Message);
        }

        [Fact]
        public void GenerarRMT_PassesServerCodeThrough()
        {
            Login();
            Assert.Equal(3, sclav.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresa_ReachesServer()
        {
            Login();
            sclav.AsignaEmpresa(new object[] { "E-AsignaEmpresa" });
            Assert.True(server.Printed("AsignaEmpresa({'E-AsignaEmpresa'})"));
        }

        [Fact]
        public void EjecutarSQL_ReturnsServerData()
        {
            Login();
            object data;
            string error;
            Assert.Equal(1, sclav.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Equal(new object[] { "EjecutarSQL({'select 1'}) for ana" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetRecords_ConvertsCommandTextAndParams()
        {
            Login();
            int recsOut;
            object owner = null;
            object parameters = DBNull.Value;
            // A null CommandText reaches the server as '' and DBNull params as {''}; Count and
            // Options are shown quoted as '-1' and '0'.
            Assert.Equal("AS_GetRecords('C', '-1', '0', '', {''}, null) for ana",
                appServer.AS_GetRecords("C", -1, out recsOut, 0, null, ref parameters, ref owner));
            // The ref params argument comes back as an empty string after the call, here and at
            // the end of the test.
            Assert.Equal("", parameters);
            parameters = 5;
            Assert.Equal("AS_GetRecords('C', '-1', '0', 'q', {'5'}, null) for ana",
                appServer.AS_GetRecords("C", -1, out recsOut, 0, "q", ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            parameters = new object[] { 5, "b" };
            // An array is sent as it is, giving RecsOut 2.
            Assert.Equal("AS_GetRecords('C', '-1', '0', 'q', {'5', 'b'}, null) for ana",
                appServer.AS_GetRecords("C", -1, out recsOut, 0, "q", ref parameters, ref owner));
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_ApplyUpdates_NullReplyComesBackAsDBNull()
        {
            Login();
            int errorCount;
            object owner = null;
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("C", "delta-ApplyUpdates", 0, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
            Assert.True(server.Printed("AS_ApplyUpdates('C', 'delta-ApplyUpdates', '0', null)"));
        }

        [Fact]
        public void AS_DataRequest_SendsDBNullAsEmptyString()
        {
            Login();
            // As with Generic, DBNull is sent as {''}, while an array passes through unchanged.
            Assert.Equal("AS_DataRequest('C', {''}) for ana", appServer.AS_DataRequest("C", DBNull.Value));
            Assert.Equal("AS_DataRequest('C', {'1'}) for ana", appServer.AS_DataRequest("C", new object[] { 1 }));
        }

        [Fact]
        public void AS_GetProviderNames_ReturnsServerAnswer()
        {
            Login();
            Assert.Equal("AS_GetProviderNames() for ana", appServer.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_ReturnsServerAnswer()
        {
            Login();
            object owner = "o";
            Assert.Equal("AS_GetParams('C', 'o') for ana", appServer.AS_GetParams("C", ref owner));
        }

        [Fact]
        public void AS_RowRequest_ReturnsServerAnswer()
        {
            Login();
            object owner = null;
            Assert.Equal("AS_RowRequest('C', 'r', '2', null) for ana", appServer.AS_RowRequest("C", "r", 2, ref owner));
        }

        [Fact]
        public void AS_Execute_ReturnsServerParams()
        {
            Login();
            object parameters = "p", owner = null;
            appServer.AS_Execute("C", "q", ref parameters, ref owner);
            Assert.Equal("AS_Execute('C', 'q', 'p', null) for ana", parameters);
        }

        [Fact]
        public void Dispose_ThenCallFails()
        {
            Login();
            sclav.Dispose();
            // Once disposed, the client answers calls with a COMException; the test class's
            // Dispose then runs on it a second time.
            Assert.Throws<COMException>(() => sclav.BuscarFechaServidor());
        }
    }
}
