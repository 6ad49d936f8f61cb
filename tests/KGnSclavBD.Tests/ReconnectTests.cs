using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KGnSclavBD.Tests
{
    /// <summary>A dropped connection: the stand-in server is killed and started again on its port.</summary>
    public class ReconnectTests : IDisposable
    {
        /// <summary>
        /// The text the tests expect after a dropped session; most assertions prefix it with the
        /// exception type and two spaces.
        /// </summary>
        private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Not a class fixture: each test owns the process that its Restart calls kill.
        /// </summary>
        private readonly StandIn server = new StandIn();
        private readonly KGnSclav sclav = new KGnSclav();

        public ReconnectTests()
        {
            sclav.Set_Appserver("localhost", server.Port);
        }

        public void Dispose()
        {
            sclav.Dispose();
            server.Dispose();
        }

        private int Login(string user)
        {
            object data;
            string error;
            return sclav.ProgramLogin(new object[] { user }, out data, out error);
        }

        [Fact]
        public void RetryingCalls_ReconnectAndReplayLogin()
        {
            Assert.Equal(0, Login("eva"));
            // Kills the process, so the next call meets a dropped connection and then a new
            // session with no user.
            server.Restart();
            int recsOut;
            object parameters = "x", owner = null;
            // The answer ends in "for eva", so the call reconnected, logged in again as eva and
            // was then sent.
            Assert.Equal("AS_GetRecords('C', '-1', '0', 'q', {'x'}, null) for eva",
                ((IAppServer)sclav).AS_GetRecords("C", -1, out recsOut, 0, "q", ref parameters, ref owner));
        }

        [Fact]
        public void WritingCalls_ReconnectAndReplayLogin_ButAreNotSentAgain()
        {
            Assert.Equal(0, Login("eva"));
            server.Restart();
            object data;
            string error;
            COMException e = Assert.Throws<COMException>(() => sclav.EjecutarSQL(new object[] { "s" }, out data, out error));
            // The first write after the drop throws with the inactivity text; since the reconnect
            // and login replay have already happened, the same call then succeeds.
            Assert.Equal("System.TimeoutException  " + Inactivity, e.Message);
            Assert.Equal(1, sclav.EjecutarSQL(new object[] { "s" }, out data, out error));
            Assert.Equal(new object[] { "EjecutarSQL({'s'}) for eva" }, data);
            server.Restart();
            int errorCount;
            object owner = null;
            // AS_ApplyUpdates behaves the same after a second restart, returning DBNull once
            // repeated.
            e = Assert.Throws<COMException>(() => ((IAppServer)sclav).AS_ApplyUpdates("C", "d", 0, out errorCount, ref owner));
            Assert.Equal("System.TimeoutException" + Inactivity, e.Message);
            Assert.Equal(DBNull.Value, ((IAppServer)sclav).AS_ApplyUpdates("C", "d", 0, out errorCount, ref owner));
        }

        [Fact]
        public void ReplayedLoginRefused_GivesServerText()
        {
            // The refused login is still what gets replayed: after the restart the server refuses
            // the empty name again, and its error text becomes the exception message.
            Assert.Equal(1, Login(""));
            server.Restart();
            object data;
            string error;
            COMException e = Assert.Throws<COMException>(() => sclav.EjecutarSQL(new object[] { "s" }, out data, out error));
            Assert.Equal("the user name is empty", e.Message);
        }

        [Fact]
        public void NonRetryingCalls_ReportInactivity_DroppedLoginReturnsZero()
        {
            Assert.Equal(0, Login("eva"));
            server.Restart();
            // BuscarFechaServidor does not reconnect; it only reports the timeout with the
            // inactivity text.
            COMException e = Assert.Throws<COMException>(() => sclav.BuscarFechaServidor());
            Assert.Equal("System.TimeoutException  " + Inactivity, e.Message);
            // Set_Appserver is called again before the next login.
            sclav.Set_Appserver("localhost", server.Port);
            Assert.Equal(0, Login("eva"));
            server.Restart();
            object data;
            string error;
            // A login whose connection was dropped still returns 0; the failure shows only in data
            // being 0 and in a non-empty error.
            Assert.Equal(0, sclav.ProgramLogin(new object[] { "eva" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }
    }
}
