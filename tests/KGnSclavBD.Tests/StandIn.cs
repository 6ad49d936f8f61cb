using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KGnSclavBD.Tests
{
    /// <summary>
    /// Runs the stand-in application server (stubs/AppServer) as a child process on a free port of
    /// localhost and keeps the lines it prints.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly string Port;
        private readonly List<string> lines = new List<string>();
        private Process process;

        public StandIn()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            Start();
        }

        private void Start()
        {
            ManualResetEventSlim listening = new ManualResetEventSlim();
            process = new Process();
            process.StartInfo = new ProcessStartInfo("mono", "AppServer.exe " + Port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process.OutputDataReceived += (sender, e) =>
            {
                lock (lines) lines.Add(e.Data);
                if (e.Data != null && e.Data.StartsWith("listening")) listening.Set();
            };
            process.Start();
            process.BeginOutputReadLine();
            Assert.True(listening.Wait(30000), "the stand-in server did not start");
        }

        /// <summary>Kills the server, dropping every connection, and starts it again on the same port.</summary>
        public void Restart()
        {
            Dispose();
            Start();
        }

        /// <summary>Waits up to ten seconds for the server to print the line.</summary>
        public bool Printed(string line)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (lines) if (lines.Contains(line)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
