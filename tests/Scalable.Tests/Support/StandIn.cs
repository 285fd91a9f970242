using System;
using System.IO;
using System.Text.Json.Nodes;
using Controller;
using Scalable.Host;

namespace Scalable.Tests.Support
{
    /// <summary>Starts the stand-in controller (stubs/Controller) in the test process.</summary>
    public static class StandIn
    {
        private static Running intranet;

        /// <summary>The example state file, changed by the test where it needs.</summary>
        public static string StateFile(Action<JsonNode> edit = null, [System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            var dir = Path.GetDirectoryName(source);
            while (!File.Exists(Path.Combine(dir, "Scalable.sln")))
                dir = Path.GetDirectoryName(dir);
            var state = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "stubs", "Controller", "state.example.json")),
                documentOptions: new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip });
            edit?.Invoke(state);
            var file = Path.Combine(AppSession.NewFolder() + "-state.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, state.ToJsonString());
            return file;
        }

        /// <summary>A stand-in of its own on free ports, reached by an address with a scheme (plain http).</summary>
        public static Running Start(Action<JsonNode> edit = null)
            => Controller.Program.Start(new[] { StateFile(edit), "127.0.0.3", "--http-port", "0", "--https-port", "0", "--discovery-port", "0",
                "--cert-bundle", AppSession.NewFolder() + ".pem" });

        /// <summary>
        /// The one stand-in that discovery finds: 127.0.0.2 on the default ports, its token over
        /// https trusted through SSL_CERT_FILE (test.runsettings), which the process reads once, so it
        /// is started once.
        /// </summary>
        public static Running Intranet
        {
            get
            {
                if (intranet == null)
                {
                    var bundle = Environment.GetEnvironmentVariable("SSL_CERT_FILE") ?? AppSession.NewFolder() + ".pem";
                    intranet = Controller.Program.Start(new[] { StateFile(s => s["users"].AsArray().Add(JsonNode.Parse(
                        "{\"id\":\"0b8e4c1d-2f3a-4b5c-8d9e-0f1a2b3c4d5e\",\"username\":\"Integrator\",\"password\":\"integrator1\",\"level\":3,\"accesses\":[],\"ownDevices\":[]}"))),
                        "127.0.0.2", "--cert-bundle", bundle });
                    Configure.Discovery("127.0.0.2:" + intranet.DiscoveryPort);
                }
                return intranet;
            }
        }
    }
}
