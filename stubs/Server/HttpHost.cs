// Stand-in for the company's XML host over HTTP: rooms list, GD API feeds, analytics, the shop's item
// lists and receipts, missions info.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PokerServer
{
    // The XML host on http://127.0.0.1:{SERVER_HTTP_PORT}: /xml/rooms.php, /xml/gdapi.php (the GD API
    // feeds of the README), /xml/analytics.php, the shop (/android_def.php, /iphone_def.php and the
    // receipts *_cb.php) and the missions info (/missions/info).
    public class HttpHost
    {
        public const int LobbyRoom = 1, CashRoom = 2, TournamentRoom = 3;

        private static readonly (string id, string type, long amount, int bonus)[] ShopItems =
        {
            ("chips_small", "normal", 20000, 0), ("chips_medium", "normal", 60000, 10),
            ("chips_large", "normal", 150000, 20), ("gold_small", "gold", 50, 0),
            ("first_time_offer", "first_time_offer", 60000, 100)
        };

        private readonly GameServer _server;
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _orders = new HashSet<string>();

        public HttpHost(GameServer server)
        {
            _server = server;
            _listener.Prefixes.Add("http://127.0.0.1:" + server.Settings.HttpPort + "/");
        }

        private State State => _server.State;

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        public void Stop()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            string reply;
            int status = 200;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection query = context.Request.QueryString;
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                string path = context.Request.Url.AbsolutePath;
                if (path.EndsWith("/rooms.php")) reply = Rooms();
                else if (path.EndsWith("/gdapi.php")) reply = GdApi(query);
                else if (path.EndsWith("/analytics.php")) reply = "ok";
                else if (path.EndsWith("_def.php")) reply = Shop();
                else if (path.EndsWith("_cb.php")) reply = Receipt(query, form);
                else if (path.EndsWith("/missions/info")) reply = Missions(body);
                else { status = 404; reply = "not found"; }
            }
            catch (Exception e)
            {
                status = 500;
                reply = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Rooms()
        {
            Settings s = _server.Settings;
            string Room(int number, int port, int flags) =>
                $"<room host=\"127.0.0.1\" host_url=\"127.0.0.1\" number=\"{number}\" port=\"{port}\" players=\"{_server.Lobby.OnlineCount}\" flags=\"{flags}\"/>";
            return "<rooms>" + Room(LobbyRoom, s.LobbyPort, 256) + Room(CashRoom, s.TablePort, 1 << RoomConfig.ERTM_GAME_CHIPS)
                + string.Concat(Enumerable.Range(TournamentRoom, Tournaments.Rooms).Select(n => Room(n, s.TournamentPort, 1 << RoomConfig.ERTM_TOURNAMENT))) + "</rooms>";
        }

        private static string Esc(string text) => SecurityElement.Escape(text ?? string.Empty);

        private static string Ok(string inner) => "<response>" + inner + "</response>";

        private static string Error(int code, string text) => Ok($"<error>{code}</error><msg>{Esc(text)}</msg>");

        private static string Tag(string name, object value) => $"<{name}>{Esc(Convert.ToString(value))}</{name}>";

        private string GdApi(NameValueCollection q)
        {
            string action = q["action"];
            Account account = int.TryParse(q["playerId"], out int id) ? State.Get(id) : null;
            switch (action)
            {
                case "maintenance":
                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    return Ok(Tag("in_progress", _server.Settings.Maintenance ? 1 : 0) + Tag("start", _server.Settings.Maintenance ? now - 60 : 0)
                        + Tag("end", _server.Settings.Maintenance ? now + 3600 : 0));
                case "new_guest":
                    string password = State.NewSecret();
                    Account guest = State.Create("Guest" + State.Next(1000000), password, true);
                    return Ok(Tag("login", guest.Login) + Tag("password", password));
                case "validate_account":
                    string problem = CheckEmail(q["email"]) ?? CheckPassword(q["pass"]);
                    return problem != null ? Error(1, problem) : Ok(Tag("email", q["email"]));
                case "login_proposal":
                    string email = q["email"] ?? string.Empty;
                    string nick = new string(email.Split('@')[0].Where(char.IsLetterOrDigit).ToArray());
                    if (nick.Length < 3) nick = "Player";
                    string proposal = nick;
                    for (int n = 1; State.Find(proposal) != null; n++) proposal = nick + n;
                    return Ok(Tag("login", proposal));
                case "register":
                    string registerProblem = CheckEmail(q["email"]) ?? CheckPassword(q["pass"]) ?? CheckLogin(q["login"]);
                    if (registerProblem != null) return Error(2, registerProblem);
                    return Ok(Tag("login", State.Create(q["login"], q["pass"], false, q["email"]).Login));
                case "remind_password":
                    Account known = State.Find(q["login"]);
                    if (known == null) return Error(3, "No account with that nick or email");
                    return Ok(Tag("message", known.Email.Length > 0 ? "A reminder was sent to " + known.Email : "This account has no email; ask support"));
                case "login_success":
                case "keep_alive":
                    if (account == null) return Error(4, "Unknown player");
                    if (action == "keep_alive" && q["sid"] != account.Sid) return Error(5, "Session expired");
                    return Ok(Tag("ok", 1));
                case "player_info":
                case "players_results":
                    var players = (q.GetValues("playerId") ?? Array.Empty<string>())
                        .Select(p => int.TryParse(p, out int pid) ? State.Get(pid) ?? (action == "player_info" ? _server.Tables.Bot(pid) : null) : null).Where(a => a != null)
                        .Select(a => "<player>" + Tag("playerId", a.Id) + (action == "player_info"
                            ? Tag("nick", a.Login) + Tag("avatar_url", "")
                            : Tag("poker_best_winning_hand", a.BestHand)) + "</player>");
                    return Ok(string.Concat(players));
                case "api_account":
                    return SocialLogin(q);
                case "ApiGuest":
                    return GuestTransfer(q, account);
                default:
                    return Error(99, "Unknown action " + action);
            }
        }

        private string CheckEmail(string email)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains('@') || !email.Contains('.')) return "Invalid email";
            return State.Find(email) != null ? "This email is already registered" : null;
        }

        private static string CheckPassword(string pass) => (pass ?? string.Empty).Length < 6 ? "The password needs at least 6 characters" : null;

        private string CheckLogin(string login)
        {
            if (string.IsNullOrEmpty(login) || login.Length < 3 || !login.All(char.IsLetterOrDigit)) return "Invalid nick";
            return State.Find(login) != null ? "This nick is taken" : null;
        }

        // The sign-in stand-ins give the tokens "fb-test-user" and "google-test-user".
        private string SocialLogin(NameValueCollection q)
        {
            string token = q["data"] ?? string.Empty;
            string type = q["login_type"];
            if (!(type == "fb" && token == "fb-test-user") && !(type == "google" && token == "google-test-user"))
                return Error(6, "Social login refused");
            string social = type + ":" + token;
            Account account = State.FindSocial(social);
            if (account == null)
            {
                account = State.Create((type == "fb" ? "Facebook" : "Google") + State.Next(100000), State.NewSecret(), false);
                account.Social = social;
            }
            return Ok(Tag("playerId", account.Id) + Tag("login", account.Login) + Tag("sid", account.Sid));
        }

        private string GuestTransfer(NameValueCollection q, Account account)
        {
            string Fail(int code, string text) => JsonConvert.SerializeObject(new { errors = new[] { new { error = code, msg = text } } });
            if (account == null || !account.Guest || q["sid"] != account.Sid)
                return Fail(1004, "Not a guest session");
            switch (q["method"])
            {
                case "email":
                    string problem = CheckEmail(q["_email"]) ?? CheckPassword(q["_pass"]) ?? CheckLogin(q["_login"]);
                    if (problem != null) return Fail(State.Find(q["_email"]) != null ? 1003 : 7, problem);
                    account.Login = q["_login"];
                    account.Email = q["_email"];
                    account.PasswordMd5 = State.Md5(q["_pass"]);
                    break;
                case "facebook":
                case "google":
                    string social = (q["method"] == "facebook" ? "fb" : "google") + ":" + q["data"];
                    if (State.FindSocial(social) != null) return Fail(1003, "This account exists already");
                    account.Social = social;
                    break;
                default:
                    return Fail(8, "Unsupported method");
            }
            account.Guest = false;
            return JsonConvert.SerializeObject(new { playerId = account.Id });
        }

        private string Shop()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return "<items>" + string.Concat(ShopItems.Select(i =>
                $"<item id=\"{i.id}\" in_app_type=\"{i.type}\" amount=\"{i.amount}\" bonus_percent=\"{i.bonus}\" timestamp_start_next=\"{now + 86400}\" timestamp_end_current=\"{now + 3600}\"/>")) + "</items>";
        }

        // A receipt pays once (the pack and its VIP points): its signed data must name a shop item and not have been seen before.
        private string Receipt(NameValueCollection query, NameValueCollection form)
        {
            string Answer(string order, string status, string text) =>
                JsonConvert.SerializeObject(new { array = new[] { new { orderId = order, status, description = text } } });
            string signed = form["signed_data"] ?? query["signed_data"] ?? string.Empty;
            string productId = form["product_id"] ?? query["product_id"];
            try { productId = (string)JObject.Parse(signed)["productId"] ?? productId; } catch (Exception) { }
            Account account = int.TryParse(form["pid"] ?? query["pid"], out int pid) ? State.Get(pid) : null;
            var item = ShopItems.FirstOrDefault(i => i.id == productId);
            if (account == null || item.id == null || signed.Length == 0)
                return Answer("", "failed", "Unknown player, item or receipt");
            lock (_orders)
                if (!_orders.Add(signed))
                    return Answer("", "failed", "Receipt used already");
            State.Move(account, item.amount * (100 + item.bonus) / 100);
            lock (account)
            {
                account.VipPoints += Lobby.VipPointsOf(item.type == "gold" ? "gift_points" : "gc", item.amount);
                if (item.type == "first_time_offer")
                    account.OfferBought = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            _server.Lobby.SendStatus(account);
            _server.Lobby.SendGameLogicTo(account, "confirm_payment", new { item = item.id });
            return Answer("O" + _orders.Count, "ok", item.amount + " chips");
        }

        private string Missions(string body)
        {
            JToken request = string.IsNullOrWhiteSpace(body) ? new JArray() : JToken.Parse(body);
            var asked = request.SelectTokens("$..id").Select(t => ((string)t, (int?)t.Parent.Parent["slot"])).ToList();
            if (asked.Count == 0) asked = Lobby.MissionIds.Select(id => (id, (int?)null)).ToList();
            return JsonConvert.SerializeObject(asked.Select((m, i) => new
            {
                title = "Mission " + m.Item1, description = Lobby.MissionDescription(m.Item1), icon = "mission_" + m.Item1,
                background = "bg_default", glow = "glow_default", id = m.Item1, slot = m.Item2 ?? i
            }));
        }
    }
}
