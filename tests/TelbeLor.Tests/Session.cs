using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Phone;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelbeLor.Tests
{
    /// <summary>
    /// A fresh API stand-in on a free loopback port and a fresh data folder for the phone; the
    /// phone is started as a person would start it, and Do types one command.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "telbelor-" + Guid.NewGuid().ToString("N"));
        public string DataFile { get; }
        public WebApplication Server { get; private set; }
        public PhoneHost Phone { get; private set; }
        public string Screen { get; private set; }

        static readonly CodeLog Codes = new CodeLog(Console.Out);

        public Session()
        {
            Console.SetOut(Codes);
            Directory.CreateDirectory(Folder);
            DataFile = Path.Combine(Folder, "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), DataFile);
            StartServer();
        }

        public string Api => Server.Urls.First() + "/api/";

        /// <summary>Starts the API stand-in; after a restart it knows no session, as the real one.</summary>
        public void StartServer()
        {
            Server?.StopAsync().Wait();
            Server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--state", Path.Combine(Folder, "state.json"), "--data", DataFile });
            Server.StartAsync().Wait();
        }

        public string StartPhone()
        {
            Phone?.Stop();
            Phone = new PhoneHost();
            return Screen = Phone.Start(Api, Path.Combine(Folder, "phone"));
        }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Screen = Phone.Execute(command);
            return Screen;
        }

        public string LogIn(string email = "ana@example.pt", string password = "Segredo1")
        {
            StartPhone();
            return Do("type Email = " + email, "type Password = " + password, "tap Entrar");
        }

        /// <summary>The last code that the API stand-in printed for this phone number or e-mail.</summary>
        public static string CodeFor(string address) => Codes.Last(address);

        /// <summary>Whether the process printed this line (the app's log and the stand-ins' output).</summary>
        public static bool Printed(string line) => Codes.Has(line);

        public void Dispose()
        {
            Phone?.Stop();
            Server.StopAsync().Wait();
        }
    }
}

namespace TelbeLor.Tests
{
    /// <summary>Passes the process's output on and keeps the codes the API stand-in prints.</summary>
    sealed class CodeLog : System.IO.TextWriter
    {
        readonly System.IO.TextWriter _inner;
        readonly List<string> _lines = new List<string>();

        public CodeLog(System.IO.TextWriter inner)
        {
            _inner = inner;
        }

        public override Encoding Encoding => _inner.Encoding;

        public override void WriteLine(string value)
        {
            lock (_lines)
                _lines.Add(value);
            _inner.WriteLine(value);
        }

        public bool Has(string line)
        {
            lock (_lines)
                return _lines.Contains(line);
        }

        public string Last(string address)
        {
            lock (_lines)
                return _lines.Select(l => Regex.Match(l ?? "", "^(SMS|E-MAIL) " + Regex.Escape(address) + ": (\\d+)$"))
                    .Where(m => m.Success).Select(m => m.Groups[2].Value).LastOrDefault();
        }
    }
}
