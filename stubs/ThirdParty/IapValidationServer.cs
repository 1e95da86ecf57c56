// Stand-in for the purchase-validation server, a billing service that is not here. It listens on
// loopback and answers every validation request unpaid: an unsigned refusal. Only a test's own
// call to AnswerPaid makes it answer paid, with the reply (the request's salt and base_cost echoed,
// and sandbox) signed by the key the test hands in; the signature follows the JSON body.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class IapValidationServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private RSA signingKey;
        private string replySalt;

        public IapValidationServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public string Address { get; private set; }

        public int Requests { get; private set; }

        public JObject LastRequest { get; private set; }

        /// <summary>
        /// From now on replies are paid and signed with the key; salt, when given, is sent in place
        /// of the request's.
        /// </summary>
        public void AnswerPaid(RSA key, string salt = null)
        {
            signingKey = key;
            replySalt = salt;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Requests++;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    LastRequest = JObject.Parse(reader.ReadToEnd());
                    var reply = Answer(LastRequest);
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                context.Response.Close();
            }
        }

        private byte[] Answer(JObject request)
        {
            if (signingKey == null)
            {
                return Encoding.UTF8.GetBytes("{\"paid\":false}");
            }
            var body = new JObject
            {
                ["salt"] = replySalt ?? (string)request["salt"],
                ["base_cost"] = request["base_cost"],
                ["sandbox"] = "true"
            };
            var data = Encoding.UTF8.GetBytes(body.ToString());
            var signature = signingKey.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var reply = new byte[data.Length + signature.Length];
            data.CopyTo(reply, 0);
            signature.CopyTo(reply, data.Length);
            return reply;
        }
    }
}
