// Stand-in for the desktop game centre: the page that hosts the web player and its window.external.
// It takes what the game hands to Application.ExternalEval/ExternalCall and answers on the next
// frame by SendMessage to the boot object, the way Updater.OnMessage and LevelLoader.SetDimension
// expect. Ids are the ordinals of UNITY_MESSAGE (in) and MFC_MESSAGE (out).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MfcClient
{
    public class GameCentre
    {
        // UNITY_MESSAGE ordinals
        const int UNITY_START = 0, UNITY_UPDATE = 1, UNITY_SEC_IMP_UPDATE = 2, UNITY_IMP_UPDATE = 3, UNITY_FILE_CHECK = 4,
            UNITY_QUIT = 5, UNITY_CONFIG_REQ = 13, UNITY_CONFIG_SAVE = 14, UNITY_RETURN_LOBBY = 15, UNITY_CHECK_SETUP = 16,
            UNITY_GAME_SETUP = 17, UNITY_GAME_VER = 18;
        // MFC_MESSAGE ordinals
        const int MFC_READMD5 = 0, MFC_FILE_CHECK_OK = 4, MFC_CLOSE_NOTIFY = 5, MFC_CONFIG_RES = 7, MFC_UPDATE_ERROR = 9, MFC_SEC_IMP_UPDATE_ERROR = 10,
            MFC_IMP_UPDATE_ERROR = 11, MFC_FILE_CHECK_ERROR = 12, MFC_CHECK_SETUP_OK = 14, MFC_GAME_SETUP_OK = 17, MFC_GAME_VER_OK = 19;

        const int GAME_ID = 10;

        Queue<KeyValuePair<string, string>> m_replies = new Queue<KeyValuePair<string, string>>();

        // The web player's folder, reached through an all-lower-case path.
        public string WebRoot { get; private set; }
        public string ConfigFile;
        public string BootObject;
        // Every "id,payload" the game sent, in order.
        public List<string> Sent = new List<string>();
        public bool Ended { get; private set; }

        public GameCentre(string webplayerDir, string configFile, string bootObject)
        {
            WebRoot = LowerCasePath(Path.GetFullPath(webplayerDir));
            ConfigFile = configFile;
            BootObject = bootObject;
            Application.platform = RuntimePlatform.WindowsWebPlayer;
            Application.absoluteURL = "file://" + WebRoot + "/index.html";
            Application.ExternalHandler = OnExternal;
            UnityPlayer.BeforeFrame = Deliver;
            // "close": the user clicks the game centre window's close button.
            UnityPlayer.HostInput = line =>
            {
                if (line != "close") return false;
                Reply(MFC_CLOSE_NOTIFY, "");
                return true;
            };
        }

        /// <summary>
        /// As the lobby does before it starts the game: the user's node, token, purse and pack, the
        /// room type and the room's signup server (open all day), in the PlayerPrefs keys the game reads.
        /// </summary>
        public void WriteLobbyPrefs(int user, string token, int roomType, string signupHost, int signupPort)
        {
            string[] ints = { "TITLENAMEID", "SEXTYPE", "VIPTYPE", "EXP", "FACE", "HAIR", "COAT", "TROUSERS", "SHOES", "JEWELRY", "SUIT",
                "SKIN", "COMPETEAMOUNT", "BUFFA0", "BUFFA1", "BUFFA2", "BUFFB0", "BUFFB1", "BUFFB2", "FIRSTMONEY", "SECONDMONEY", "ACHIEVEPOINT" };
            foreach (string key in ints) PlayerPrefs.SetInt("GC_" + key, 0);
            PlayerPrefs.SetInt("GC_USERID", user);
            PlayerPrefs.SetString("GC_USERNAME", "user" + user);
            PlayerPrefs.SetString("GC_3DGAME_NAME", "玩家" + user);
            PlayerPrefs.SetString("GC_ACHIEVENAME", "");
            PlayerPrefs.SetString("GC_USERTOKEN", token);
            // the user's purse and pack: money, match coins, tickets, 元宝 (this year's and last year's), no other tools
            string[] purse = { "GCMONEY", "BKMONEY", "TICKET", "NEWYBCOUNT", "OLDYBCOUNT", "TOOLCOUNTS" };
            int[] amounts = { 5000, 20, 3, 2, 1, 0 };
            for (int i = 0; i < purse.Length; i++) PlayerPrefs.SetInt("GC_" + purse[i] + user, amounts[i]);
            PlayerPrefs.SetInt("GC_ROOMTYPEID", roomType);
            byte[] ip = System.Net.Dns.GetHostAddresses(signupHost)[0].MapToIPv4().GetAddressBytes();
            uint packed = (uint)(ip[0] | ip[1] << 8 | ip[2] << 16 | ip[3] << 24);
            PlayerPrefs.SetInt("GC_SIGNUP_COUNT", 1);
            PlayerPrefs.SetString("GC_SIGNUP_ITEM0", GAME_ID + " " + roomType + " 1 " + packed + " " + signupPort + " 0 24");
            PlayerPrefs.Save();
        }

        // ResourceManager lower-cases every path, so the folder must be reachable that way too.
        static string LowerCasePath(string dir)
        {
            dir = dir.TrimEnd('/');
            if (dir == dir.ToLowerInvariant()) return dir;
            string link = Path.Combine(Path.GetTempPath().ToLowerInvariant(), "webplayer-" + ((uint)dir.GetHashCode()).ToString("x"));
            if (!Directory.Exists(link)) Directory.CreateSymbolicLink(link, dir);
            return link;
        }

        static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        static bool Fetch(string url)
        {
            try { return s_http.GetAsync(url).Result.IsSuccessStatusCode; }
            catch (AggregateException) { return false; }
        }

        void Reply(int id, string payload) { m_replies.Enqueue(new KeyValuePair<string, string>("OnMessage", id + "," + payload)); }

        void Deliver()
        {
            while (m_replies.Count > 0)
            {
                KeyValuePair<string, string> r = m_replies.Dequeue();
                GameObject boot = GameObject.Find(BootObject);
                if (boot != null) boot.SendMessage(r.Key, r.Value);
            }
        }

        void OnExternal(string script)
        {
            if (script.Contains("getDimension()"))
            {
                m_replies.Enqueue(new KeyValuePair<string, string>("SetDimension", Screen.width + " " + Screen.height));
                return;
            }
            const string call = "window.external.SendMessage('";
            int at = script.IndexOf(call);
            if (at < 0) return;
            int end = script.LastIndexOf("')");
            string msg = Unescape(script.Substring(at + call.Length, end - at - call.Length));
            Sent.Add(msg);
            int comma = msg.IndexOf(',');
            int id = int.Parse(msg.Substring(0, comma));
            OnMessage(id, msg.Substring(comma + 1));
        }

        static string Unescape(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        void OnMessage(int id, string payload)
        {
            switch (id)
            {
                case UNITY_START: Reply(MFC_READMD5, payload); break;
                case UNITY_UPDATE: case UNITY_SEC_IMP_UPDATE: case UNITY_IMP_UPDATE:
                    // MFC_UPDATE, MFC_SEC_IMP_UPDATE and MFC_IMP_UPDATE share the request's ordinal.
                    // An http name is fetched for the web player and answered under that name.
                    int http = payload.IndexOf("http");
                    if (http >= 0) payload = payload.Substring(http);
                    if (http >= 0 ? Fetch(payload) : File.Exists(Path.Combine(WebRoot, payload))) Reply(id, payload);
                    else
                    {
                        Console.Error.WriteLine("[centre] missing " + payload);
                        Reply(id == UNITY_UPDATE ? MFC_UPDATE_ERROR : id == UNITY_SEC_IMP_UPDATE ? MFC_SEC_IMP_UPDATE_ERROR : MFC_IMP_UPDATE_ERROR, payload);
                    }
                    break;
                case UNITY_FILE_CHECK: Reply(File.Exists(Path.Combine(WebRoot, payload)) ? MFC_FILE_CHECK_OK : MFC_FILE_CHECK_ERROR, payload); break;
                case UNITY_CONFIG_REQ: Reply(MFC_CONFIG_RES, ConfigFile != null && File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : ""); break;
                case UNITY_CONFIG_SAVE: if (ConfigFile != null) File.WriteAllText(ConfigFile, payload); break;
                case UNITY_CHECK_SETUP: Reply(MFC_CHECK_SETUP_OK, payload); break;
                case UNITY_GAME_SETUP: Reply(MFC_GAME_SETUP_OK, payload); break;
                case UNITY_GAME_VER: Reply(MFC_GAME_VER_OK, payload); break;
                case UNITY_QUIT: case UNITY_RETURN_LOBBY:
                    Ended = true;
                    Application.Quit();
                    break;
            }
        }
    }
}
