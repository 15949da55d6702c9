// Stand-in for the game's own server: the per-user state it keeps in memory.
using System.Collections.Generic;

namespace GameServer
{
    public class User
    {
        public string Token;
        public string LoginType;        // "androidid", "phone", "wx" or "visitor"
        public string AndroidId;
        public string Phone;
        public string PasswordHash;     // upper-case MD5 hex of (password + "YOUR_SALT")
        public string Email;
        public string WxCode;
        public string OpenId;
        public string Mac;
        public string Nickname;
        public string HeadImg;          // avatar URL served by this server
        public int Redtips = 5;         // bubbles left
        public int PendingBubbles;      // bubbles watched but not yet opened
        public decimal Balance;         // yuan
        public int Hints = 2;           // prop ptype 1
        public int Times = 2;           // prop ptype 2
        public int[] Tiers = { 1, 1, 1 }; // cash-outs left on 0.3, 0.5, 1 yuan
        public Dictionary<int, int[]> Stars = new Dictionary<int, int[]> { { 1, new int[150] }, { 2, new int[100] } };
        public List<Record> Records = new List<Record>();
        public bool IsAdult;
        public bool IsCertification;
        public string Device;
        public List<string> AdReports = new List<string>(); // "posid,adtype,network"
        public int AdCloses;
    }

    public class Record
    {
        public string AddTime;  // "yyyy-MM-dd HH:mm:ss"
        public string Result;
        public string Price;    // as sent by the client
    }
}
