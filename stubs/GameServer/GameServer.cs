// Stand-in for the game's socket.io server: one in-process server that every SocketIOComponent
// connects to. It answers the game's events from its own state, seeded from server-data.json
// (embedded). No network, nothing kept beyond the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using SocketIO;

public class GameServer
{
    public class Player
    {
        public string id, name, form = "", gift_last_received;
        public int rank, level = 1, star_level = 1, star_xp, total_score, total_war_points, total_runs, total_overs,
            total_fours, total_sixes, total_wickets, matches_played, highest_score, wins, win_streak,
            highest_win_streak, victory_points, avatar_id, jersey_id;
        public long xp, career_earnings, zeal_coins;
        [JsonIgnore] public string email, notification_token;
        [JsonIgnore] public bool ai;
        [JsonIgnore] public Dictionary<int, int[]> boosters = new Dictionary<int, int[]>(); // id -> {count, level}
        [JsonIgnore] public Dictionary<string, int> war_points = new Dictionary<string, int>(); // by stadium id
        [JsonIgnore] public Dictionary<string, int> daily_runs = new Dictionary<string, int>(); // "stadium|date"
        [JsonIgnore] public GiftSlot[] slots;
        [JsonIgnore] public List<Notification> notifications = new List<Notification>();
    }

    public class GiftSlot
    {
        public int slot, active_gift_id, unlock_time;
        public string activated_time, status = "Inactive", gift_name = "", image = "";
    }

    public class Notification
    {
        public int id, challenge_match_id;
        public string player_id, challenger_name, opponent_name, notification_type, challenger_id, message, status, timestamp;
    }

    public class Challenge
    {
        public string id, match_id, player_id, opponent_id, opponent_name, challenger_name, winner, status;
        public int player_runs, player_score, player_wickets, opponent_runs, opponent_score, opponent_wickets, overs;
    }

    public class Match
    {
        public int id;
        public bool submitted;
        public HashSet<string> performances = new HashSet<string>();
    }

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static GameServer instance;

    public static GameServer Instance { get { return instance ?? (instance = new GameServer()); } }

    public static void Reset()
    {
        if (instance != null) foreach (var s in instance.Sockets.ToArray()) s.Close();
        instance = new GameServer();
    }

    public int Version;
    public TimeSpan TimeShift;
    public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
    public readonly List<JsonObject> Stadiums, Products, ShopItems, BoosterUpgrades, Gifts;
    public readonly Dictionary<int, Match> Matches = new Dictionary<int, Match>();
    public readonly Dictionary<string, Challenge> Challenges = new Dictionary<string, Challenge>();
    public readonly List<SocketIOComponent> Sockets = new List<SocketIOComponent>();
    public readonly Dictionary<SocketIOComponent, string> SignedIn = new Dictionary<SocketIOComponent, string>();
    public readonly List<string> Received = new List<string>();
    readonly JsonObject newPlayer;
    readonly DateTime epoch = DateTime.Today.AddHours(12);
    int nextId;

    // Server clock: noon today plus the engine's game time (so it runs with the game's timers).
    public DateTime Now { get { return epoch.AddSeconds(UnityEngine.Time.time) + TimeShift; } }

    GameServer()
    {
        JsonNode seed;
        using (var f = typeof(GameServer).Assembly.GetManifestResourceStream("GameServer.server-data.json"))
            seed = JsonNode.Parse(f);
        Func<string, List<JsonObject>> list = k => seed[k].AsArray().Select(x => x.AsObject()).ToList();
        Version = I(seed, "version");
        newPlayer = seed["new_player"].AsObject();
        Stadiums = list("stadiums"); Products = list("products"); ShopItems = list("shop_items");
        BoosterUpgrades = list("booster_upgrades"); Gifts = list("gifts");
        foreach (var a in list("ai_players")) Setup(a.Deserialize<Player>(Json)).ai = true;
    }

    public Player AddPlayer(string uid, string name)
    {
        var p = Setup(new Player { id = uid, name = name, zeal_coins = I(newPlayer, "zeal_coins") });
        GiveGift(p, I(newPlayer, "gift_id"));
        return p;
    }

    Player Setup(Player p)
    {
        foreach (var pr in Products.Where(x => S(x, "type") == "booster" || S(x, "type") == "sponsor"))
            p.boosters[I(pr, "id")] = new[] { I(newPlayer["boosters"], S(pr, "id")), 1 };
        foreach (var st in Stadiums) p.war_points[S(st, "id")] = 0;
        p.war_points[S(Stadiums[0], "id")] = p.total_war_points;
        p.slots = Enumerable.Range(1, I(newPlayer, "gift_slots")).Select(i => new GiftSlot { slot = i }).ToArray();
        return Players[p.id] = p;
    }

    public void DisconnectAll() { foreach (var s in Sockets.ToArray()) s.Close(); }

    internal void Connect(SocketIOComponent s)
    {
        Sockets.Add(s);
        Send(s, "USER_CONNECTED", new JsonObject { ["version"] = Version });
    }

    internal void Disconnect(SocketIOComponent s) { Sockets.Remove(s); SignedIn.Remove(s); }

    internal void Receive(SocketIOComponent s, string ev, string json)
    {
        if (!Sockets.Contains(s)) return;
        Received.Add(ev + " " + json);
        JsonNode d = json == null ? null : JsonNode.Parse(json);
        string uid;
        Player p = null, q;
        if (SignedIn.TryGetValue(s, out uid)) Players.TryGetValue(uid, out p);
        switch (ev)
        {
            case "FETCH_SESSION_INFO":
                Send(s, ev, Keyed(Stadiums));
                Send(s, "UPDATE_SERVER_TIME", new JsonObject { ["server_time"] = Now.ToString("s") });
                break;
            case "SIGN_UP":
            case "FETCH_PLAYER_INFO":
                SignIn(s, ev, S(d, "uid"), d);
                break;
            case "FETCH_FRIENDS":
                var friends = new JsonObject();
                foreach (var k in d.AsObject().Select(x => x.Key))
                    if (Players.TryGetValue(k, out q) && !q.ai) friends[k] = Info(q);
                Send(s, ev, friends);
                break;
            case "FETCH_AI_PLAYER":
                int lvl = I(d, "level");
                Send(s, ev, Info(Players.Values.Where(x => x.ai).OrderBy(x => Math.Abs(x.level - lvl)).First()));
                break;
            case "FETCH_OTHER_PLAYER_INFO":
                Send(s, ev, Players.TryGetValue(S(d, "id") ?? "", out q) ? new JsonObject { ["playerInfo"] = Info(q) } : new JsonObject());
                break;
            case "FETCH_DAILY_LEADERBOARD":
                string day = S(d, "stadium_id") + "|" + Now.ToString("yyyy-MM-dd");
                var daily = new JsonObject();
                foreach (var x in Players.Values.Where(x => x.daily_runs.ContainsKey(day)).OrderByDescending(x => x.daily_runs[day]))
                {
                    var n = Info(x);
                    n["total_runs"] = x.daily_runs[day];
                    daily[daily.Count.ToString()] = n;
                }
                Send(s, ev, daily);
                break;
            case "CREATE_MATCH":
                Matches[++nextId] = new Match { id = nextId };
                Send(s, "MATCH_CREATED", new JsonObject { ["match_id"] = nextId });
                break;
            case "SUBMIT_MATCH_INFO":
                SubmitMatch(d);
                Send(s, ev, new JsonObject { ["match_id"] = I(d, "match_id") });
                break;
            case "SUBMIT_PLAYER_PERFORMANCE":
                Performance(d);
                break;
            case "SUBMIT_DISCONNECTED_PLAYERS_PERFORMANCE":
                foreach (var x in d.AsArray()) Performance(x);
                break;
            case "DEDUCT_ZEALCOINS":
                var st = Stadium(S(d, "stadium_id"));
                if ((q = Find(d, p)) != null && st != null) q.zeal_coins = Math.Max(0, q.zeal_coins - I(st, "entry_fees"));
                break;
            case "ADD_ZEALCOINS":
                if ((q = Find(d, p)) == null) break;
                q.zeal_coins += I(d, "zeal_coins");
                Coins(s, q);
                break;
            case "BROADCAST_TO_ALL_WORKERS":
                foreach (var x in Sockets.ToArray()) Send(x, "SERVER_MESSAGE", d);
                break;
            default:
                if (p != null) PlayerEvent(s, ev, d, p);
                break;
        }
    }

    // Events of a signed-in socket.
    void PlayerEvent(SocketIOComponent s, string ev, JsonNode d, Player p)
    {
        int[] b;
        GiftSlot g;
        JsonObject it;
        Challenge c;
        switch (ev)
        {
            case "UPDATE_AVATAR_JERSEY":
                p.avatar_id = I(d, "avatar_id");
                p.jersey_id = I(d, "jersey_id");
                break;
            case "DEDUCT_BOOSTERS":
                foreach (var x in d.AsObject())
                    if (p.boosters.TryGetValue(I(d, x.Key), out b) && b[0] > 0) b[0]--;
                break;
            case "UPGRADE_BOOSTERS":
                int id = I(d, "booster_id");
                p.boosters.TryGetValue(id, out b);
                var up = b == null ? null : BoosterUpgrades.FirstOrDefault(u => I(u, "booster_id") == id && I(u, "level") == b[1] + 1);
                if (up == null || b[0] < I(up, "required_upgrade_quantity") || p.zeal_coins < I(up, "upgrade_cost"))
                {
                    Send(s, "GET_PLAYER_BOOSTER_INFO", new JsonObject());
                    break;
                }
                b[0] -= I(up, "required_upgrade_quantity");
                b[1]++;
                p.zeal_coins -= I(up, "upgrade_cost");
                Coins(s, p);
                Send(s, "GET_PLAYER_BOOSTER_INFO", Boosters(p));
                break;
            case "INITIATE_PURCHASE":
                it = ShopItems.FirstOrDefault(x => I(x, "id") == I(d, "item_id"));
                Send(s, ev, new JsonObject { ["status"] = it != null && (S(it, "purchase_type") != "zealcoins" || p.zeal_coins >= I(it, "value")) });
                break;
            case "BUY_ITEM":
                it = ShopItems.FirstOrDefault(x => I(x, "id") == I(d, "item_id"));
                bool coinItem = it != null && S(it, "purchase_type") == "zealcoins";
                if (it == null || coinItem && p.zeal_coins < I(it, "value"))
                {
                    Send(s, "GET_PLAYER_BOOSTER_INFO", new JsonObject());
                    break;
                }
                if (coinItem) p.zeal_coins -= I(it, "value");
                string[] ids = S(it, "product_ids").Split(','), units = S(it, "units").Split(',');
                for (int i = 0; i < ids.Length; i++) Grant(p, int.Parse(ids[i]), int.Parse(units[i]));
                Coins(s, p);
                Send(s, "GET_PLAYER_BOOSTER_INFO", Boosters(p));
                break;
            case "UNLOCK_GIFT":
                g = p.slots.FirstOrDefault(x => x.slot == I(d, "slot"));
                // One gift unlocks at a time; one whose time is up (the game shows it openable) holds back no other.
                if (g != null && g.active_gift_id != 0 && g.status == "Inactive" && p.slots.All(x => x.status != "Unlocked" || TimeUp(x)))
                {
                    g.status = "Unlocked";
                    g.activated_time = Now.ToString("s");
                }
                Send(s, ev, new JsonObject { ["status"] = g == null ? "Inactive" : g.status, ["slot"] = I(d, "slot"), ["activated_time"] = g == null ? null : g.activated_time });
                break;
            case "OPEN_GIFT":
                g = p.slots.FirstOrDefault(x => x.slot == I(d, "slot"));
                if (g == null || g.status != "Unlocked" || g.active_gift_id != I(d, "gift_id") || !TimeUp(g))
                {
                    Send(s, "OPENED_GIFT", new JsonObject());
                    break;
                }
                var rewards = new JsonObject();
                foreach (var r in Gifts.First(x => I(x, "id") == g.active_gift_id)["rewards"].AsArray())
                {
                    Grant(p, I(r, "product_id"), I(r, "units"));
                    rewards[rewards.Count.ToString()] = r.DeepClone();
                }
                p.slots[g.slot - 1] = new GiftSlot { slot = g.slot };
                Coins(s, p);
                Send(s, "GET_PLAYER_BOOSTER_INFO", Boosters(p));
                Send(s, "OPENED_GIFT", rewards);
                break;
            case "CREATE_CHALLENGE_MATCH":
                c = new Challenge { id = (++nextId).ToString(), player_id = p.id, opponent_id = S(d, "opponent_id"), status = "Pending",
                    player_runs = I(d, "player_runs"), player_wickets = I(d, "player_wickets"), overs = I(d, "overs"),
                    challenger_name = S(d, "challenger_name"), opponent_name = S(d, "opponent_name") };
                c.match_id = c.id;
                Challenges[c.id] = c;
                Notify(c.opponent_id, c, "invitation", "open", c.challenger_name + " challenged you to beat " + c.player_runs + " runs in " + c.overs + " overs");
                Send(s, "CHALLENGE_MATCH_CREATED", new JsonObject { ["match_id"] = int.Parse(c.id) });
                break;
            case "GET_CHALLENGE_MATCH_DETAILS":
                if (!Challenges.TryGetValue(S(d, "challenge_match_id"), out c) || c.status != "Pending") { Send(s, ev, null); break; }
                foreach (var n in p.notifications.Where(n => n.challenge_match_id.ToString() == c.id && n.notification_type == "invitation" && n.status == "open"))
                    n.status = "pending";
                Send(s, ev, JsonSerializer.SerializeToNode(c, Json));
                break;
            case "SUBMIT_CHALLENGE_MATCH_INFO":
                if (!Challenges.TryGetValue(S(d, "id") ?? "", out c) || c.status == "Finished") break;
                c.opponent_runs = I(d, "opponent_runs");
                c.opponent_wickets = I(d, "opponent_wickets");
                c.opponent_name = S(d, "opponent_name");
                c.winner = S(d, "winner");
                c.status = "Finished";
                Notify(c.player_id, c, "normal", "open", c.opponent_name + " scored " + c.opponent_runs + " against your " + c.player_runs
                    + (c.winner == "Player" ? ": you won the challenge" : c.winner == "Opponent" ? ": you lost the challenge" : ": the challenge is a tie"));
                break;
            case "DECLINE_CHALLENGE_MATCH":
                if (!Challenges.TryGetValue(S(d, "challenge_match_id"), out c) || c.status != "Pending") break;
                c.status = "Declined";
                foreach (var n in p.notifications.Where(n => n.id == I(d, "challenge_notification_id"))) n.status = "declined";
                Notify(c.player_id, c, "normal", "open", S(d, "opponent_name") + " declined your challenge");
                break;
        }
    }

    void SignIn(SocketIOComponent s, string ev, string uid, JsonNode d)
    {
        Player p = null;
        uid = uid ?? "";
        // One account on one connection at a time ("logged in from another device").
        if (SignedIn.Any(x => x.Key != s && x.Value == uid) || !Players.TryGetValue(uid, out p) && ev != "SIGN_UP")
        {
            Send(s, ev, null);
            return;
        }
        if (ev == "SIGN_UP")
        {
            p = p ?? AddPlayer(uid, S(d, "userName"));
            p.email = S(d, "email");
            p.notification_token = S(d, "notification_token");
        }
        SignedIn[s] = uid;
        // The player's own profile carries no rank: the game takes it from the leaderboard that follows.
        var me = Info(p);
        me["rank"] = 0;
        Send(s, ev, me);
        Send(s, "GET_PRODUCT_INFO", Keyed(Products));
        Send(s, "GET_SHOP_ITEMS", Keyed(ShopItems));
        Send(s, "GET_BOOSTER_UPGRADES", Keyed(BoosterUpgrades));
        Send(s, "GET_PLAYER_BOOSTER_INFO", Boosters(p));
        Send(s, "GET_PLAYER_STADIUM_WAR_POINTS", Keyed(p.war_points.Select(x => new JsonObject { ["stadium_id"] = int.Parse(x.Key), ["war_points"] = x.Value })));
        Send(s, "GET_PLAYER_GIFT_SLOTS", Keyed(p.slots.Select(x => JsonSerializer.SerializeToNode(x, Json))));
        // An empty list is not sent: the game's handler logs the count of a dictionary it never made.
        var notes = p.notifications.Where(n => n.status != "declined").ToList();
        if (notes.Count > 0) Send(s, "GET_PLAYER_CHALLENGE_NOTIFICATIONS", Keyed(notes.Select(n => JsonSerializer.SerializeToNode(n, Json))));
        var board = new JsonObject();
        foreach (var x in Ranking()) board[(board.Count + 1).ToString()] = Info(x);
        Send(s, "FETCH_LEADERBOARD", board);
    }

    void SubmitMatch(JsonNode d)
    {
        Match m;
        var st = Stadium(S(d, "stadium_id"));
        if (st == null || !Matches.TryGetValue(I(d, "match_id"), out m) || m.submitted) return;
        m.submitted = true;
        var winners = d["winner_player_ids"].AsArray().Select(x => (string)x).ToList();
        string sid = S(st, "id");
        foreach (var id in d["player_ids"].AsArray().Select(x => (string)x))
        {
            Player q;
            if (id == null || !Players.TryGetValue(id, out q)) continue;
            bool won = winners.Contains(id);
            int wp = q.war_points[sid];
            q.matches_played++;
            q.form = string.Join(",", new[] { won ? "W" : "L" }.Concat(q.form.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)).Take(5));
            if (won)
            {
                q.wins++;
                q.highest_win_streak = Math.Max(q.highest_win_streak, ++q.win_streak);
                q.zeal_coins += I(st, "prize_amount");
                q.career_earnings += I(st, "prize_amount");
                q.war_points[sid] = Math.Min(I(st, "max_war_points"), wp + I(st, "win_war_points"));
                GiveGift(q, I(Gifts[q.wins % Gifts.Count], "id"));
            }
            else
            {
                q.win_streak = 0;
                q.war_points[sid] = Math.Max(0, wp - I(st, "loss_war_points"));
            }
            q.total_war_points += q.war_points[sid] - wp;
        }
    }

    void Performance(JsonNode x)
    {
        Player q;
        Match m;
        string id = S(x, "player_id") ?? "";
        if (!Players.TryGetValue(id, out q) || !Matches.TryGetValue(I(x, "match_id"), out m) || !m.performances.Add(id)) return;
        int runs = I(x, "runs");
        q.total_runs += runs;
        q.total_overs += (int)Math.Ceiling(D(x, "over"));
        q.total_fours += I(x, "fours");
        q.total_sixes += I(x, "sixes");
        q.total_wickets += I(x, "wickets");
        q.highest_score = Math.Max(q.highest_score, runs);
        string day = S(x, "stadium_id") + "|" + Now.ToString("yyyy-MM-dd");
        int had;
        q.daily_runs.TryGetValue(day, out had);
        q.daily_runs[day] = had + runs;
    }

    void Notify(string uid, Challenge c, string type, string status, string message)
    {
        Player q;
        if (uid == null || !Players.TryGetValue(uid, out q)) return;
        var n = new Notification { id = ++nextId, challenge_match_id = int.Parse(c.id), player_id = uid, challenger_id = c.player_id,
            challenger_name = c.challenger_name, opponent_name = c.opponent_name, notification_type = type, status = status,
            message = message, timestamp = Now.ToString("s") };
        q.notifications.Add(n);
        foreach (var x in SignedIn.Where(x => x.Value == uid).ToArray())
            Send(x.Key, "GET_PLAYER_CHALLENGE_NOTIFICATIONS", new JsonObject { ["0"] = JsonSerializer.SerializeToNode(n, Json) });
    }

    // A few seconds of leeway: the game's own copy of the server clock runs slightly ahead.
    bool TimeUp(GiftSlot g)
    {
        return Now.AddSeconds(5) >= DateTime.Parse(g.activated_time, CultureInfo.InvariantCulture).AddMinutes(g.unlock_time);
    }

    void GiveGift(Player p, int giftId)
    {
        var g = p.slots.FirstOrDefault(x => x.active_gift_id == 0);
        var gift = Gifts.FirstOrDefault(x => I(x, "id") == giftId);
        if (g == null || gift == null) return;
        g.active_gift_id = giftId;
        g.gift_name = S(gift, "gift_name");
        g.image = S(gift, "image");
        g.unlock_time = I(gift, "unlock_time");
        p.gift_last_received = Now.ToString("s");
    }

    void Grant(Player p, int productId, int units)
    {
        int[] b;
        if (Products.Any(x => I(x, "id") == productId && S(x, "type") == "zealcoins")) p.zeal_coins += units;
        else if (p.boosters.TryGetValue(productId, out b)) b[0] += units;
    }

    void Coins(SocketIOComponent s, Player p) { Send(s, "ZEALCOINS_UPDATED", new JsonObject { ["zeal_coins"] = p.zeal_coins }); }

    JsonObject Boosters(Player p)
    {
        return Keyed(p.boosters.Select(x => new JsonObject { ["booster_id"] = x.Key, ["booster_count"] = x.Value[0], ["booster_level"] = x.Value[1] }));
    }

    List<Player> Ranking() { return Players.Values.OrderByDescending(x => x.total_war_points).ToList(); }

    JsonObject Info(Player p)
    {
        p.rank = Ranking().IndexOf(p) + 1;
        return JsonSerializer.SerializeToNode(p, Json).AsObject();
    }

    Player Find(JsonNode d, Player p)
    {
        Player q;
        return Players.TryGetValue(S(d, "uid") ?? "", out q) ? q : p;
    }

    JsonObject Stadium(string id) { return Stadiums.FirstOrDefault(x => S(x, "id") == id); }

    static JsonObject Keyed(IEnumerable<JsonNode> items)
    {
        var o = new JsonObject();
        foreach (var x in items) o[o.Count.ToString()] = x.DeepClone();
        return o;
    }

    void Send(SocketIOComponent s, string ev, JsonNode data) { s.Deliver(ev, data == null ? null : data.ToJsonString(Json)); }

    // Field of a payload as text, whether the game sent it as a JSON string or a number.
    static string S(JsonNode n, string k)
    {
        var v = n == null ? null : n[k];
        return v == null ? null : v.GetValueKind() == JsonValueKind.String ? (string)v : v.ToJsonString();
    }

    static double D(JsonNode n, string k)
    {
        double v;
        return double.TryParse(S(n, k), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
    }

    static int I(JsonNode n, string k) { return (int)D(n, k); }
}
