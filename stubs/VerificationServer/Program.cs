// Stand-in for the maker's online verification server (BotOptions.VerificationServer), which cannot be had.
// Checks X-SIGN (base64 Ed25519 of the body) against the device public keys, identifies the mixture against
// the certified ones of the --mixtures file and passes data whose concentrations lie within their uncertainty.
// mono Veltatec.VerificationServer.exe --url http://127.0.0.1:5080/ --mixtures mixtures.json --key <base64> [--key ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Math.EC.Rfc8032;
using Veltatec.Communication.Models;

namespace Veltatec.VerificationServer
{
    public class MixtureComponent
    {
        public string Name { get; set; }
        public double Concentration { get; set; }
        public double Uncertainty { get; set; }
    }

    public class Mixture
    {
        public string Number { get; set; }
        public DateTime Date_Until { get; set; }
        public MixtureComponent[] Components { get; set; }
    }

    public static class Program
    {
        static Mixture[] _mixtures;
        static readonly Dictionary<Guid, Mixture> _mixtureOf = new Dictionary<Guid, Mixture>();
        static readonly Dictionary<Guid, char> _status = new Dictionary<Guid, char>();

        static IEnumerable<string> Arg(string[] args, string name) => args.Where((a, i) => i > 0 && args[i - 1] == name);

        public static void Main(string[] args)
        {
            string url = Arg(args, "--url").FirstOrDefault() ?? "http://127.0.0.1:5080/";
            _mixtures = JsonConvert.DeserializeObject<Mixture[]>(System.IO.File.ReadAllText(Arg(args, "--mixtures").First()));
            var keys = Arg(args, "--key").Select(Convert.FromBase64String).ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("Listening on " + url);
            while (true)
            {
                var ctx = listener.GetContext();
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                byte[] data = body.ToArray(), sign = null;
                try { sign = Convert.FromBase64String(ctx.Request.Headers["X-SIGN"] ?? ""); } catch (FormatException) { }
                string path = ctx.Request.Url.AbsolutePath.Substring(new Uri(url).AbsolutePath.Length);
                string json = Encoding.UTF8.GetString(data);
                VerificationResponse r = null;
                if (sign?.Length != Ed25519.SignatureSize || !keys.Any(k => Ed25519.Verify(sign, 0, k, 0, data, 0, data.Length)))
                {
                    ctx.Response.StatusCode = 403;
                    ctx.Response.StatusDescription = "Invalid signature";
                }
                else if (path == "api/identify/")
                    r = Identify(JsonConvert.DeserializeObject<VerificationIdentifyRequest>(json));
                else if (path == "api/verify/")
                    r = Verify(JsonConvert.DeserializeObject<VerificationPGH10001DataRequest>(json));
                else if (path == "api/status/")
                    r = Status(JsonConvert.DeserializeObject<VerificationStatusRequest>(json).Verification_UUID, null);
                else if (path == "api/break/")
                    r = Status(JsonConvert.DeserializeObject<VerificationBreakRequest>(json).Verification_UUID, 'A');
                else
                    ctx.Response.StatusCode = 404;
                Console.WriteLine("{0} {1} {2}", path, ctx.Response.StatusCode, r?.Status);
                byte[] answer = Encoding.UTF8.GetBytes(r != null ? JsonConvert.SerializeObject(r) : ctx.Response.StatusDescription);
                ctx.Response.ContentType = r != null ? "application/json" : "text/plain";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        static bool Within(MixtureComponent certified, string name, double concentration) =>
            certified.Name == name && Math.Abs(concentration - certified.Concentration) <= certified.Uncertainty;

        static VerificationResponse Identify(VerificationIdentifyRequest request)
        {
            var id = Guid.NewGuid();
            var sent = request.Mixture?.Components ?? new VerificationMixtureComponent[0];
            var mix = _mixtures.FirstOrDefault(m => m.Number == request.Mixture?.Number);
            // every certified component is sent, within its uncertainty
            bool ok = mix != null && mix.Date_Until >= DateTime.Now
                && mix.Components.All(c => sent.Any(s => Within(c, s.Name, s.Concentration)));
            _mixtureOf[id] = mix;
            _status[id] = ok ? 'I' : 'S';
            return new VerificationResponse { Verification_UUID = id, Status = _status[id], Description = ok ? "" : "Смесь не совпадает с паспортом" };
        }

        // Passes when each sent concentration lies within the certified one's uncertainty.
        static VerificationResponse Verify(VerificationPGH10001DataRequest request)
        {
            var id = request.Verification_UUID;
            if (!_status.TryGetValue(id, out char status))
                return Status(id, null);
            if (status != 'I')
                return new VerificationResponse { ACode = 2, Description = "Идентификационные данные не проверены", Verification_UUID = id, Status = status };
            var comps = request.Components ?? new VerificationPGH10001Component[0];
            bool pass = comps.Length > 0 && comps.All(s => _mixtureOf[id].Components.Any(c => Within(c, s.Name, s.Concentration)));
            _status[id] = pass ? 'C' : 'F';
            return new VerificationResponse { Verification_UUID = id, Status = _status[id] };
        }

        static VerificationResponse Status(Guid id, char? set)
        {
            if (!_status.ContainsKey(id))
                return new VerificationResponse { ACode = 1, Description = "Поверка не найдена", Verification_UUID = id, Status = 'N' };
            if (set != null) _status[id] = set.Value;
            return new VerificationResponse { Verification_UUID = id, Status = _status[id] };
        }
    }
}
