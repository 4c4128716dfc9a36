// API stand-in: the content of the data file, the accounts of the state file and the sessions,
// codes and tokens held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public class Account
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Card { get; set; }
        public string Gender { get; set; }
        public string Nif { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostalCode { get; set; }
    }

    /// <summary>A person's account at a sign-in provider, with the token the provider gave the app.</summary>
    public class SocialIdentity
    {
        public string Provider { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
    }

    public class State
    {
        public List<Account> Accounts { get; set; } = new List<Account>();
        public List<SocialIdentity> Identities { get; set; } = new List<SocialIdentity>();
        public long NextCard { get; set; } = 2100000020000;
    }

    public class Store
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true };
        readonly string _dataFile;
        readonly string _stateFile;
        readonly object _gate = new object();
        readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        readonly Dictionary<string, (string Phone, string Code)> _phoneCodes = new Dictionary<string, (string, string)>();
        readonly Dictionary<string, string> _emailCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _authorizationCodes = new Dictionary<string, string>();

        public Store(string dataFile, string stateFile)
        {
            _dataFile = dataFile;
            _stateFile = stateFile;
            if (!File.Exists(_stateFile))
            {
                var accounts = Data["accounts"].Deserialize<List<Account>>(Json);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_stateFile)));
                Save(new State { Accounts = accounts });
            }
        }

        /// <summary>The data file as it is now, so edits show without a restart.</summary>
        public JsonNode Data => JsonNode.Parse(File.ReadAllText(_dataFile));

        /// <summary>Reads the state, lets the change act on it and writes it back, as one step.</summary>
        public T Change<T>(Func<State, T> change)
        {
            lock (_gate)
            {
                var state = JsonSerializer.Deserialize<State>(File.ReadAllText(_stateFile), Json);
                var result = change(state);
                Save(state);
                return result;
            }
        }

        public T Read<T>(Func<State, T> read)
        {
            lock (_gate)
                return read(JsonSerializer.Deserialize<State>(File.ReadAllText(_stateFile), Json));
        }

        void Save(State state) => File.WriteAllText(_stateFile, JsonSerializer.Serialize(state, Json));

        public double PointsOf(string card)
        {
            var customer = Data["customers"].AsArray().FirstOrDefault(c => (string)c["card"] == card);
            return customer == null ? 0 : (double)customer["points"];
        }

        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        public static string NewCode() => RandomNumberGenerator.GetInt32(100000, 1000000).ToString();

        public string OpenSession(string email)
        {
            var token = NewToken();
            lock (_gate)
                _sessions[token] = email;
            return token;
        }

        public string SessionEmail(string token)
        {
            lock (_gate)
                return token != null && _sessions.TryGetValue(token, out var email) ? email : null;
        }

        public void CloseSessions(string email)
        {
            lock (_gate)
                foreach (var token in _sessions.Where(s => s.Value == email).Select(s => s.Key).ToList())
                    _sessions.Remove(token);
        }

        /// <summary>Sends a code to the phone (printed) and returns the id that the code goes with.</summary>
        public string SendPhoneCode(string phone)
        {
            var id = Guid.NewGuid().ToString();
            var code = NewCode();
            lock (_gate)
                _phoneCodes[id] = (phone, code);
            Console.WriteLine($"SMS {phone}: {code}");
            return id;
        }

        /// <summary>True when the code is the one sent with that id to that phone; a good code is used up.</summary>
        public bool UsePhoneCode(string id, string code, string phone)
        {
            lock (_gate)
            {
                if (id == null || !_phoneCodes.TryGetValue(id, out var sent) || sent.Code != code?.Trim() || sent.Phone != phone)
                    return false;
                _phoneCodes.Remove(id);
                return true;
            }
        }

        public void SendEmailCode(string email)
        {
            var code = NewCode();
            lock (_gate)
                _emailCodes[email] = code;
            // The code is only printed to the console; no e-mail is sent.
            Console.WriteLine($"E-MAIL {email}: {code}");
        }

        public bool CheckEmailCode(string email, string code)
        {
            lock (_gate)
                return email != null && _emailCodes.TryGetValue(email, out var sent) && sent == code?.Trim();
        }

        public void UseEmailCode(string email)
        {
            lock (_gate)
                _emailCodes.Remove(email);
        }

        public string NewAuthorizationCode(string token)
        {
            var code = NewToken();
            lock (_gate)
                _authorizationCodes[code] = token;
            return code;
        }

        public string UseAuthorizationCode(string code)
        {
            lock (_gate)
            {
                if (code == null || !_authorizationCodes.TryGetValue(code, out var token))
                    return null;
                _authorizationCodes.Remove(code);
                return token;
            }
        }
    }
}
