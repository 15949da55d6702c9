/*
 * Client for the game's backend. It logs the player in by device id, phone and password, a native
 * SDK code or visitor data. It then loads the profile, levels, rankings and withdrawal records,
 * and posts results, prop changes, ad rewards and withdrawals. Every request is a coroutine signed
 * the same way: a Unix-seconds timestamp, a GUID nonce and the sorted parameter string from
 * GetDictionaryString are hashed with both keys by Encryption and sent as headers, plus a Bearer
 * token after login. Replies with code 200 fill public fields, after which GameManager,
 * LevelManager or RedPaperManager is told to refresh. Start must run before any request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;
using YFAPI.ADV;

public class HttpManager : MonoBehaviour
{
    /// <summary>
    /// Start fills these three references, so any request coroutine started before Start has run
    /// will throw a NullReferenceException when it touches them.
    /// </summary>
    private GameManager gameManager;//游戏管理器
    private LevelManager levelManager;//关卡管理器
    private RedPaperManager redPaperManager;//红包管理器

    /// <summary>
    /// Set in Awake, so scripts reach it from their own Start. The last HttpManager to wake up is
    /// the one held here.
    /// </summary>
    public static HttpManager Instance;//单例

    /// <summary>
    /// Every reply parser overwrites this. With several requests in flight it holds the code of
    /// whichever reply was parsed most recently, not necessarily the one a caller is waiting for.
    /// </summary>
    public int code;//返回码
    /// <summary>
    /// Set by every successful login path and sent as "Bearer " + token by every request after
    /// login. The same value is handed to ADHTTP.
    /// </summary>
    public string token;//标志token

    public RawImage head;//个人头像

    /// <summary>
    /// Written by CallbackWxLogin and read once by WxLogin as both a signed parameter and a query
    /// value.
    /// </summary>
    private string wxlogincode;//微信登录的code
    /// <summary>
    /// Holds the text before the first comma of the string passed to CallbackVisitorsLogin.
    /// </summary>
    private string mac;//游客登录
    /// <summary>
    /// Built once in GetPhoneBaseData and reused by the device-id login and the visitor login, both
    /// as a signed value and in the URL.
    /// </summary>
    private string androidid;//游客登录

    //注册登录相关
    public string username;
    /// <summary>
    /// Only Register reads this name field, as the "nickname" parameter. Login and Register both
    /// rewrite account, password, passwordagain and email in place with all spaces removed.
    /// </summary>
    public string thenickname;
    public string account;//账号
    public string password;//密码
    public string passwordagain;//二次输入密码
    public string email;//电子邮箱
    /// <summary>
    /// publickey goes out as the "secretid" header. Both keys wrap each signature string as key +
    /// timespan + nonce + parameter + key before hashing.
    /// </summary>
    private string publickey = "YOUR_SECRET_ID";//公钥
    private string privatekey = "YOUR_SECRET_KEY";//私钥
    /// <summary>
    /// Every endpoint path below is appended to this base; each coroutine builds its full URL in
    /// its local url argument.
    /// </summary>
    public string theURL = "https://gameapi.example";//域名

    /// <summary>
    /// parameter, timespan, nonce and sign are shared by all coroutines. Each coroutine rewrites
    /// all four and copies them into its headers before its first yield, so requests started on
    /// later frames cannot change a signature already attached.
    /// </summary>
    private string parameter;//参数字符串
    private string timespan;//时间戳
    private string nonce;//随机串
    private string sign;//签名
    /// <summary>
    /// Sent as "ptype" on login, register and anti-addiction calls, and as "yxtype" on the native
    /// SDK login.
    /// </summary>
    private int yxtype = 6;//游戏类型（认证类型id）
    /// <summary>
    /// Cleared before the native SDK login request and again on a transport error, then set from
    /// data.openid when the reply succeeds.
    /// </summary>
    private string openid = "";//微信openID

    //防沉迷
    public int underagetype;
    public int logintype;

    //接口路径
    private string getlogin = "/api/secret/LoginOnToPtype";
    private string postregister = "/api/secret/RegisterToPtype";
    private string getwxlogin = "/api/secret/Wxlogin";
    private string getvisitorslogin = "/api/secret/Visitorslogin";

    private string getuserbasic = "/zhaocha/getuserbasic";

    private string getguanka = "/zhaocha/getlistzcguanka";
    private string postupdateguanka = "/zhaocha/updateguanka";

    private string postmodifydaoju = "/zhaocha/modifydaoju";
    private string postupdatedaoju = "/zhaocha/updatedaoju";

    private string getrank = "/zhaocha/getlistrank";
    private string postqipaoguanggao = "/zhaocha/qipaoguanggao";
    private string postktqipao = "/zhaocha/ktqipao";

    private string posttixian = "/zhaocha/tixian";
    private string getlisttxlog = "/zhaocha/GetListTxlog";

    private string getmodelantiobsession = "/api/secret/GetModelAntiobsession";//token获取用户是否已经防沉迷认证
    private string editantiobsession = "/api/secret/EditAntiobsession";//修改用户防沉迷认证信息
    private string loginToAndroidid = "/api/secret/loginToAndroidid";//根据androidid登录

    //是否已经成年、实名
    private bool isadult;//是否成年
    /// <summary>
    /// iscertification is stored from the anti-addiction reply, but only isadult decides whether
    /// the game is entered at once.
    /// </summary>
    private bool iscertification;//是否实名认证
    /// <summary>
    /// Starts true and is set true again just before the real-name prompt. StopLogin sets it false,
    /// and DelayLogin reads it one second after ReadyToLogin to choose between entering the game
    /// and the anti-addiction screen.
    /// </summary>
    private bool normallogin = true;//用来判断登录完成之后是否需要实名认证

    //个人信息相关
    public string headimgurl;//头像
    public string nickname;//昵称
    /// <summary>
    /// Filled from data.redtips by GetUserbasic.
    /// </summary>
    public int redtips;//广告气泡可点击次数
    /// <summary>
    /// Kept as the server's string, so whatever formatting the reply uses is shown unchanged.
    /// </summary>
    public string price;//当前余额
    /// <summary>
    /// The UI must set this before Tixian runs; it is sent unchanged as the signed "price" field.
    /// </summary>
    public string withdrawalprice;//请求提现金额
    /// <summary>
    /// Filled by index from listredprice in GetUserbasic and TiXian. A reply with more than three
    /// entries throws IndexOutOfRangeException.
    /// </summary>
    public int[] tixiannub = new int[3];//当前可提现金额个数

    /// <summary>
    /// Does two jobs. GetUserbasic overwrites it with the ptype of the last mlist entry, while
    /// PostModifyDaoJu and PostUpdateDaoju send it as the prop being changed. It must therefore be
    /// set after a profile refresh and before either request.
    /// </summary>
    public int prop_type;//请求的道具类型
    public int prop1;//道具1
    public int prop2;//道具2

    /// <summary>
    /// Sent as "ptype" with each level result by PostUpdateGuanKa.
    /// </summary>
    public int ptype;//1表示广告气泡 2表示改变道具

    //找东西
    //当前关卡状态
    public int[] starlv_different = new int[100];
    public int[] starlv_thing = new int[150];
    public string[] allimgurl_different = new string[100];
    public string[] allimgurl_thing = new string[150];
    /// <summary>
    /// isunlock holds the flag of the entry being parsed. The other two flags record, per list,
    /// that the current level has already been picked during this parse.
    /// </summary>
    private bool isunlock;
    private bool isdifferentunlock;
    private bool isthingunlock;

    //首页当前关卡
    public int currentlv_different;
    public int currentlv_thing;

    //记录
    public string[] record_addtime = new string[100];
    public string[] record_result = new string[100];
    public string[] record_price = new string[100];

    //红包雨奖励
    private int redtipsreward;

    //红包当前记录数
    public int recordnub;

    //排名
    public string[] imgurl_rank_different = new string[10];
    public string[] imgurl_rank_thing = new string[10];
    public string[] nickname_rank_different = new string[10];
    public string[] nickname_rank_thing = new string[10];
    public int[] staramount_rank_different = new int[10];
    public int[] staramount_rank_thing = new int[10];
    public int ranknub_different;
    public int ranknub_thing;
    public string currentrank_different;
    public string currentrank_thing;

    /// <summary>
    /// Only set to false, in WXLogin.
    /// </summary>
    private bool iswx;

    /// <summary>
    /// Native plugin object created in Start; GetPhoneBaseData calls it.
    /// </summary>
    AndroidJavaObject _ajc;

    private void Awake()
    {
        // Runs before any Start, so other components can use Instance in their own Start.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // All three managers are read from the same object tagged "GameManager". If that object or
        // any of the components is missing, later calls fail.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        levelManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<LevelManager>();
        redPaperManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<RedPaperManager>();

        // Creates the Android plugin object before GetPhoneBaseData uses it. The reward callback
        // is registered after it, and the device id is read last.
        _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");

        //激励视频关闭后按rewardtype发奖励
        UnitySingleton<YFAdvMgr>.Instance.AddRewardCloseCallBack(CallBackReward);

        //库PhoneTools不稳定抽该用androidid
        GetPhoneBaseData();
    }

    /// <summary>
    /// Reads the device id from the plugin, which returns a comma-separated string.
    /// </summary>
    private void GetPhoneBaseData()
    {
        // Only the part before the first comma is used. A string with no comma is used whole,
        // because Split then returns one element.
        string[] idAndMac = _ajc.Call<string>("GetPhoneBaseData").Split(',');
        androidid = idAndMac[0];

        // The app package name is appended, so the id sent to the server is the device id followed
        // by that suffix.
        androidid += "com.yf.xingxingzhaobutong";
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 传入一个要加密的参数字典，返回为了签名的拼接数组
    /// </summary>
    /// <param name="keys"></param>
    /// <param name="values"></param>
    /// <returns></returns>
    public Dictionary<string, string> GetDictionaryString(string[] keys, string[] values)
    {
        //保证两个数组数量一致
        if(keys.Length != values.Length)
        {
            // A length mismatch returns before parameter is reset, so parameter still holds the
            // previous request's string.
            Debug.LogError("字典的键值数量不一致！");
            return null;
        }
        
        //参数字符串
        parameter = null;

        //创建字典
        Dictionary<string, string> sortedParameters = new Dictionary<string, string>();
        //将参数都加进字典
        for(int i = 0; i < keys.Length; i++) 
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each key may appear
            // only once.
            sortedParameters.Add(keys[i], values[i]);
        }

        //将字典按键名排序
        var sortedDictionary = sortedParameters.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        //拼接参数字符串
        foreach (var kvp in sortedDictionary)
        {
            // Pairs are joined with no separators in key order, using the default culture-aware
            // string comparer. For example ptype=2, currentPage=1, pageSize=100 gives
            // "currentPage1pageSize100ptype2". Callers in this class use this parameter field
            // rather than the returned dictionary.
            parameter += kvp.Key + kvp.Value;
        }
        // Returns the sorted dictionary, or null when the arrays differ in length.
        return sortedDictionary;
    }
    
    /// <summary>
    /// 对拼接好的字符串使用MD5加密
    /// </summary>
    /// <param name="toMD5"></param>
    /// <returns></returns>
    public string Encryption(string toMD5)
    {
        // Hashes the UTF-8 bytes of the input with MD5.
        MD5 md5 = MD5.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(toMD5);
        byte[] hashBytes = md5.ComputeHash(inputBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // "X2" writes each of the 16 hash bytes as two uppercase hex digits, for example byte
            // 10 as "0A", so every result is 32 characters.
            sb.Append(hashBytes[i].ToString("X2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Reads Settings.Secure "android_id" through JNI from the current Unity activity.
    /// </summary>
    public static string GetAndroidID()
    {
        string id = "";

        if (String.IsNullOrEmpty(id))
        {
            // "none" is the fallback. It is kept when the lookup throws, because the empty catch
            // swallows the exception, and it is restored when the lookup returns null or empty.
            id = "none";
            try
            {
                using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
                        {
                            using (AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure"))
                            {
                                id = secure.CallStatic<string>("getString", contentResolver, "android_id");
                                if (string.IsNullOrEmpty(id))
                                {
                                    id = "none";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return id;
        }
        else
        {
            return id;
        }
    }

    #region androidid登录

    public void LoginToAndroidid()
    {
        // Signs in with the androidid built in GetPhoneBaseData, which must therefore have run
        // first.
        StartCoroutine(LoginToAndroidID(loginToAndroidid));
    }

    private IEnumerator LoginToAndroidID(string url)
    {
        // Shows the loading UI; CloseLoading is called in both reply branches below.
        gameManager.Loading();

        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "androidid" }
           , new string[] { androidid });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Only androidid is signed, so the hashed text is publickey + seconds since 1970 UTC +
        // GUID + "androidid" + the id + privatekey.
        sign = Encryption(sign);

        //headers内容
        Dictionary<string, string> headers = new Dictionary<string, string>();
        // WWW sends these as request headers. With null post data the request is a GET.
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;

        // The same id is sent again as a query value, unescaped.
        url = theURL + url + "?androidid=" + androidid;

        //请求数据
        WWW www = new WWW(url, null, headers);
        // Suspends until the request finishes. Only a reply with no error string is parsed below.
        yield return www;

        //返回数据
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            Debug.Log("登录");
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            // The code and message fields must exist; int.Parse or the indexer throws otherwise.
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // The token path is data.token in every login reply handled here.
                token = obj["data"]["token"].ToString();
                // ADHTTP receives the token so its own requests use the same session.
                ADHTTP.Instance.SetToken(token);
                gameManager.CloseLoading();
                gameManager.LoginSuccess();
                // These follow-up coroutines run concurrently and finish in any order, each
                // overwriting the shared code field. Unlike the other login paths, no ranking
                // request starts here; UpdateRank fetches rankings.
                StartCoroutine(GetUserbasic(getuserbasic));
                StartCoroutine(GetGuanKa(getguanka, 1));
                StartCoroutine(GetGuanKa(getguanka, 2));
                StartCoroutine(GetListTxlog(getlisttxlog));
            }
            else
            {
                gameManager.CloseLoading();
                AndroidMgr.ShowAndroidMessage(message);
            }

            //释放
            www.Dispose();
        }
    }

    #endregion
    #region 自研登录注册
    /// <summary>
    /// 登录按钮
    /// </summary>
    public void Login()
    {
        // Spaces are stripped from the shared fields themselves, so the UI values change too.
        account = account.Replace(" ", "");
        password = password.Replace(" ", "");

        if (account.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("手机号不能为空");
            return;
        }
        // Only the length is checked. Eleven characters of any kind pass.
        if (account.Length != 11)
        {
            AndroidMgr.ShowAndroidMessage("您输入的手机号格式不正确");
            return;
        }
        if (password.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("密码不能为空");
            return;
        }

        // The coroutine reads account and password from the fields, not from arguments.
        StartCoroutine(Login(getlogin));
    }

    /// <summary>
    /// 登录
    /// </summary>
    IEnumerator Login(string url)
    {
        // Shows loading; both reply branches close it.
        gameManager.Loading();

        // The typed values are copied first because password is replaced by its hash below. These
        // copies are what get saved to PlayerPrefs on success.
        string setaccount = account;
        string setpassword = password;

        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        // After these two lines the public password field holds the uppercase MD5 of the typed
        // password plus the salt text, not the typed password.
        password += "YOUR_SALT";
        password = Encryption(password);

        // Hashes timespan + account + the salt text, then inserts the timestamp text at index 13.
        // With a 10-digit timestamp the 42-character result is 13 hash characters, then the
        // timestamp, then the remaining 19 hash characters.
        string sessionhex = Encryption(timespan + account + "YOUR_SALT").Insert(13, timespan);

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "username", "password", "ptype" }
            , new string[] { account, password, yxtype.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // The signature covers username, password and ptype. Sorted, they give
        // "password<hash>ptype6username<account>" as the parameter string.
        sign = Encryption(sign);

        //headers内容
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;
        // Carries the value built from timespan and account described above.
        headers["activate"] = sessionhex;

        // The same three values go in the query string. The password sent is the hash, not the
        // typed text.
        url = theURL + url + "?username=" + account + "&password=" + password + "&ptype=" + yxtype.ToString();

        //请求数据
        WWW www = new WWW(url, null, headers);

        //等待请求结果
        yield return www;

        //返回数据
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            Debug.Log("登录");

            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                token = obj["data"]["token"].ToString();
                // Saves the typed phone and password, which are the copies taken before hashing.
                PlayerPrefs.SetString("userphone", setaccount);
                PlayerPrefs.SetString("password", setpassword);
                ADHTTP.Instance.SetToken(token);
                gameManager.CloseLoading();
                gameManager.LoginSuccess();
                StartCoroutine(GetUserbasic(getuserbasic));
                StartCoroutine(GetGuanKa(getguanka, 1));
                // This path requests both rankings alongside the profile, level lists and
                // withdrawal log.
                StartCoroutine(GetRank(getrank, 1));
                StartCoroutine(GetGuanKa(getguanka, 2));
                StartCoroutine(GetRank(getrank, 2));
                StartCoroutine(GetListTxlog(getlisttxlog));
            }
            else
            {
                gameManager.CloseLoading();
                AndroidMgr.ShowAndroidMessage(message);
            }

            //释放
            www.Dispose();
        }
    }

    /// <summary>
    /// 注册按钮逻辑检测
    /// </summary>
    public void Register()
    {
        // Strips spaces from every registration field before validation.
        account = account.Replace(" ", "");
        password = password.Replace(" ", "");
        passwordagain = passwordagain.Replace(" ", "");
        email = email.Replace(" ", "");

        if (account.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("手机号不能为空");
            return;
        }
        // Phone must be exactly 11 characters, the password at least 8, the confirmation equal to
        // the password, and the email non-empty. Email format is not checked.
        if(account.Length != 11 && account != null)
        {
            AndroidMgr.ShowAndroidMessage("请输入11位手机号");
            return;
        }
        if(password.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("密码不能为空");
            return;
        }
        if (password.Length < 8 && password != null)
        {
            AndroidMgr.ShowAndroidMessage("密码需要大于等于8位");
            return;
        }
        if (passwordagain.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("确认密码不能为空");
            return;
        }
        if(password != passwordagain && passwordagain != null)
        {
            AndroidMgr.ShowAndroidMessage("两次密码不一致");
            return;
        }
        if(email.Length == 0)
        {
            AndroidMgr.ShowAndroidMessage("邮箱不能为空");
            return;
        }

        // Starts the request only after every check above has passed.
        StartCoroutine(Register(postregister));
    }
    /// <summary>
    /// 注册
    /// </summary>
    IEnumerator Register(string url)
    {
        // No loading UI is shown for registration.
        Debug.Log("注册");

        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        // These locals shadow the fields of the same name. Note that the registered username comes
        // from the username field, while account is what gets saved and used for the follow-up
        // login.
        string username = this.username;
        string nickname = thenickname;
        string password = this.password;
        string repassword = passwordagain;
        string email = this.email;

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "username", "nickname", "password" ,"repassword" ,"email", "ptype" }
            , new string[] { username, nickname, password, repassword, email, yxtype.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;

        // Same hashing as Encryption, done inline: an uppercase 32-character hex MD5 of the
        // signature text.
        byte[] bytes = Encoding.UTF8.GetBytes(sign);
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(bytes);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            sb.Append(result[i].ToString("X2"));
        }
        sign = sb.ToString();

        //headers内容
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;

        //formdata表单
        WWWForm parameters = new WWWForm();
        // The form carries the same six values that were signed, so the server can rebuild the
        // parameter string from the body.
        parameters.AddField("username", username);
        parameters.AddField("nickname", nickname);
        parameters.AddField("password", password);
        parameters.AddField("repassword", repassword);
        parameters.AddField("email", email);
        parameters.AddField("ptype", yxtype);

        url = theURL + url;

        //请求数据
        WWW www = new WWW(url, parameters.data, headers);

        //等待请求结果
        yield return www;

        //返回数据
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            Debug.Log("注册" + data);

            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();

            if (code == 200)
            {
                // On success the account is saved and the Login coroutine starts directly. That
                // skips the checks in the public Login, and Login then hashes the still-plain
                // password field.
                gameManager.RegisterSuccess();
                PlayerPrefs.SetString("userphone", account);
                PlayerPrefs.SetString("password", password);
                StartCoroutine(Login(getlogin));
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
            }

            www.Dispose();
        }
    }
    #endregion
    #region 微信登录
    public void WXLogin()
    {
        // iswx is only ever set to false.
        iswx = false;
        AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject AJO = jo.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the Android activity to start the SDK login. CallbackWxLogin is the public entry
        // that receives the resulting code and starts the server exchange.
        AJO.Call("SdkLogin");

    }

    public void CallbackWxLogin(string code)
    {
        // Stores the code for WxLogin, which signs it and also puts it in the query string.
        wxlogincode = code;
        StartCoroutine(WxLogin(getwxlogin));
    }

    public void WXUninstall(string code)
    {
        // Only logs. No request follows this callback.
        Debug.Log("没有安装微信：" + code);
    }

    IEnumerator WxLogin(string url)
    {
        // The loading UI stays up on success until GetModelAntiobsession has replied.
        gameManager.Loading();

        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //微信登录时openid必须为一个空字符串
        openid = "";

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "code", "yxtype" }
            , new string[] { wxlogincode, yxtype.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // This endpoint signs "code" and "yxtype", sorted as "code<code>yxtype6", rather than
        // using "ptype".
        sign = Encryption(sign);

        url = theURL + url + "?code=" + wxlogincode + "&yxtype=" + yxtype.ToString();

        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header内容
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        // UnityWebRequest suspends until the response is in or the connection fails.
        yield return request.SendWebRequest();

        // Connection and protocol errors are only logged. Any other result, such as a
        // data-processing error, falls through to JSON parsing.
        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            openid = "";
            Debug.Log(request.error);
        }
        else
        {
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(request.downloadHandler.text);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                token = obj["data"]["token"].ToString();
                // openid is kept from the reply together with the token.
                openid = obj["data"]["openid"].ToString();
                ADHTTP.Instance.SetToken(token);

                //获取是否防沉迷认证
                StartCoroutine(GetModelAntiobsession(getmodelantiobsession));
            }
            else
            {
                // A non-200 code closes loading and shows the server message as an Android toast.
                gameManager.CloseLoading();
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("微信登录" + message);
            }
        }
    }

    #endregion
    #region 游客登录

    public void VisitorsLogin()
    {
        AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject AJO = jo.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the Android activity for visitor data. CallbackVisitorsLogin is the public entry
        // that receives it.
        AJO.Call("VisitorsLogin");
    }

    public void CallbackVisitorsLogin(string macandandroidid)
    {
        // The argument is expected as "mac,androidid". A string with no comma makes IndexOf return
        // -1, and Substring then throws ArgumentOutOfRangeException.
        int index = macandandroidid.IndexOf(",");

        // Only the mac part is taken. The androidid used later is still the one built in
        // GetPhoneBaseData.
        mac = macandandroidid.Substring(0, index);

        StartCoroutine(VisitorLogin(getvisitorslogin));
    }

    IEnumerator VisitorLogin(string url)
    {
        // Shows loading; both reply branches close it.
        gameManager.Loading();

        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "mac", "androidid" }
           , new string[] { mac, androidid });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // The sorted parameter string is "androidid<id>mac<mac>", so the signature covers both
        // values.
        sign = Encryption(sign);

        //headers内容
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timespan;
        headers["nonce"] = nonce;
        headers["sign"] = sign;
        // The two ids are also sent as plain headers and again in the query string.
        headers["androidid"] = androidid;
        headers["mac"] = mac;

        url = theURL + url + "?mac=" + mac + "&androidid=" + androidid;

        //请求数据
        WWW www = new WWW(url, null, headers);
        yield return www;

        //返回数据
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            Debug.Log("游客登录");
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                token = obj["data"]["token"].ToString();
                ADHTTP.Instance.SetToken(token);
                gameManager.CloseLoading();
                gameManager.LoginSuccess();
                // A successful visitor login loads the same data as the phone login, rankings
                // included.
                StartCoroutine(GetUserbasic(getuserbasic));
                StartCoroutine(GetGuanKa(getguanka, 1));
                StartCoroutine(GetRank(getrank, 1));
                StartCoroutine(GetGuanKa(getguanka, 2));
                StartCoroutine(GetRank(getrank, 2));
                StartCoroutine(GetListTxlog(getlisttxlog));
            }
            else
            {
                gameManager.CloseLoading();
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("游客登录失败");
            }

            //释放
            www.Dispose();
        }
    }
    #endregion

    //获取用户个人信息
    IEnumerator GetUserbasic(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //计算md5密钥
        sign = publickey + timespan + nonce + privatekey;
        // With no request parameters, the signed text is only publickey + timespan + nonce +
        // privatekey.
        sign = Encryption(sign);

        url = theURL + url;

        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        // Relies on token having been set by a login. Otherwise the header is "Bearer " followed
        // by nothing.
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;
            Debug.Log("个人信息" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // headimgurl is only stored here; nothing in this method loads the image.
                headimgurl = obj["data"]["headimg"].ToString();
                nickname = obj["data"]["nickname"].ToString();
                redtips = int.Parse(obj["data"]["redtips"].ToString());
                price = obj["data"]["price"].ToString();

                // Each mlist entry has a ptype and an amount. Type 1 sets prop1, type 2 sets
                // prop2, and other types are ignored. The loop leaves prop_type equal to the last
                // entry's type.
                JArray mlist = JArray.Parse(obj["data"]["mlist"].ToString());
                for (int i = 0; i < mlist.Count; i++)
                {
                    JObject json = JObject.Parse(mlist[i].ToString());
                    prop_type = int.Parse(json["ptype"].ToString());
                    switch (prop_type)
                    {
                        case 1:
                            prop1 = int.Parse(json["amount"].ToString());
                            break;
                        case 2:
                            prop2 = int.Parse(json["amount"].ToString());
                            break;
                    }
                }

                // Entries fill tixiannub from index 0; a fourth entry would overflow the
                // three-slot array.
                JArray listredprice = JArray.Parse(obj["data"]["listredprice"].ToString());
                for (int i = 0; i < listredprice.Count; i++)
                {
                    JObject json = JObject.Parse(listredprice[i].ToString());
                    tixiannub[i] = int.Parse(json["suramount"].ToString());
                }

                //更新信息页面
                gameManager.UpdateUserBasic();

                //红包数据更新
                redPaperManager.UpdateTiXianNub();
                // Redraws the red-packet texts after the withdrawal amounts are refreshed.
                redPaperManager.UpdateRedPaperText();
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("个人信息获取失败");
            }
        }
    }

    /// <summary>
    /// For example, UpdateGuanKa(1) requests server ptype 2, which fills starlv_different and
    /// allimgurl_different.
    /// </summary>
    public void UpdateGuanKa(int type)
    {
        //gametype 1找不同 2找物体，服务器ptype相反
        StartCoroutine(GetGuanKa(getguanka, type == 1 ? 2 : 1));
    }

    //获取游戏关卡列表
    IEnumerator GetGuanKa(string url, int type)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //根据不同的类型建立不同数量的请求关卡数量
        int pagesize = 100;
        // Server type 1 pages 150 levels and every other type 100, matching the sizes of the
        // _thing and _different arrays.
        if(type == 1)
        {
            pagesize = 150;
        }
        else if(type == 2)
        {
            pagesize = 100;
        }

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype", "currentPage", "pageSize" }
           , new string[] { type.ToString(), "1", pagesize.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        sign = Encryption(sign);

        // currentPage is always 1, so one page has to hold the whole list.
        url = theURL + url + "?ptype=" + type + "&currentPage=1&pageSize=" + pagesize;
        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        // Like every request after login, this carries the Bearer token and a fresh signature over
        // ptype, currentPage and pageSize.
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("类型" + type + "关卡数据" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                //获取列表内容并放入对应数据存储的地方
                JArray mlist = JArray.Parse(obj["data"]["mlist"].ToString());
                //每次按本次列表重新找当前关卡
                if (type == 1)
                {
                    // Clears only the flag of the list being parsed, so the other list's current
                    // level is left alone.
                    isthingunlock = false;
                }
                else if (type == 2)
                {
                    isdifferentunlock = false;
                }
                // The index i is used directly as the array index. A reply longer than the target
                // array throws IndexOutOfRangeException.
                for (int i = 0; i < mlist.Count; i++)
                {
                    JObject json = JObject.Parse(mlist[i].ToString());
                    if (type == 1)
                    {
                        // listimg is stored as its JSON text via ToString.
                        starlv_thing[i] = int.Parse(json["starlv"].ToString());
                        allimgurl_thing[i] = json["listimg"].ToString();

                        // bool.Parse accepts "True" or "False" in any case and throws on anything
                        // else.
                        isunlock = bool.Parse(json["isunlock"].ToString());
                        if (isunlock == false)
                        {
                            // The first locked entry wins. For example, entries 0 to 4 unlocked
                            // and 5 locked gives currentlv_thing = 5, and later locked entries are
                            // ignored because the flag is now set.
                            if (isthingunlock == false)
                            {
                                currentlv_thing = i;
                                gameManager.findthingbestlv = currentlv_thing;
                                Debug.Log("当前找东西关卡" + currentlv_thing);
                                isthingunlock = true;
                            }
                        }
                        else
                        {
                            // If every level up to index 149 is unlocked, the last level becomes
                            // current. If a shorter list is entirely unlocked, currentlv_thing
                            // keeps its old value.
                            if(i == 149)
                            {
                                currentlv_thing = 149;
                                gameManager.findthingbestlv = currentlv_thing;
                                Debug.Log("当前找东西关卡" + currentlv_thing);
                                isthingunlock = true;
                            }
                        }
                    }
                    else if (type == 2)
                    {
                        // Same rules as the type 1 branch, over the 100-slot _different arrays.
                        starlv_different[i] = int.Parse(json["starlv"].ToString());
                        allimgurl_different[i] = json["listimg"].ToString();

                        isunlock = bool.Parse(json["isunlock"].ToString());
                        if (isunlock == false)
                        {
                            if (isdifferentunlock == false)
                            {
                                currentlv_different = i;
                                gameManager.finddifferentbestlv = currentlv_different;
                                Debug.Log("当前找不同关卡" + currentlv_different);
                                isdifferentunlock = true;
                            }
                        }
                        else
                        {
                            // Index 99 is the last slot of the 100-level list.
                            if(i == 99)
                            {
                                currentlv_different = 99;
                                gameManager.finddifferentbestlv = currentlv_different;
                                Debug.Log("当前找不同关卡" + currentlv_different);
                                isdifferentunlock = true;
                            }
                        }
                    }
                }

                //根据类型更新关卡信息
                switch (type)
                {
                    // Only types 1 and 2 trigger a level redraw.
                    case 1:
                        levelManager.UpdateLevel_Thing();
                        break;

                    case 2:
                        levelManager.UpdateLevel_different();
                        break;
                }
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("关卡列表获取失败");
            }
        }
    }

    //获取头像
    IEnumerator GetHead(string url)
    {
        // GetHead fetches an image URL and assigns the downloaded texture to the head RawImage.
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone)
        {
            Debug.Log(www.text);
            head.texture = www.texture;
        }
    }
    #region 更新请求
    /// <summary>
    /// 更新关卡结算信息外部调用
    /// </summary>
    /// <param name="gk"></param>
    /// <param name="starlv"></param>
    /// <param name="amount"></param>
    public void UpdateGuanKa(int gk, int starlv, int amount)
    {
        // Callers pass the level number, stars and amount; ptype comes from the field set
        // beforehand.
        StartCoroutine(PostUpdateGuanKa(postupdateguanka, gk, starlv, amount));
    }

    /// <summary>
    /// 更新游戏关卡结算信息
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator PostUpdateGuanKa(string url, int gk, int starlv, int amount)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //获取拼接字符串
        GetDictionaryString(new string[] { "gk", "starlv", "amount", "ptype" }
            , new string[] { gk.ToString(), starlv.ToString(), amount.ToString(), ptype.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Sorted keys give "amount<a>gk<g>ptype<p>starlv<s>". For example gk=3, starlv=2,
        // amount=5, ptype=1 gives "amount5gk3ptype1starlv2".
        sign = Encryption(sign);



        url = theURL + url;

        // The form body repeats the four signed values.
        Dictionary<string, string> post = new Dictionary<string, string>();
        post["gk"] = gk.ToString();
        post["starlv"] = starlv.ToString();
        post["amount"] = amount.ToString();
        post["ptype"] = ptype.ToString();

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url, post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        // Waits for the server to record the result before refreshing anything.
        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log(gk + "更新关卡" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // On success the level list chosen by gameManager.gametype is requested again: 1
                // requests server type 1, anything else server type 2.
                if (gameManager.gametype == 1)
                {
                    StartCoroutine(GetGuanKa(getguanka, 1));
                }
                else
                {
                    StartCoroutine(GetGuanKa(getguanka, 2));
                }
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("关卡更新失败");
            }
        }
    }

    /// <summary>
    /// 领取道具
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator PostModifyDaoJu(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype" }
           , new string[] { prop_type.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Signs and posts only the prop_type field, so prop_type must already name the prop being
        // rewarded.
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post["ptype"] = prop_type.ToString();

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url,post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("领取道具" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // The local count goes up by one without re-reading the profile. Types other than
                // 1 or 2 change nothing locally.
                switch (prop_type)
                {
                    case 1:
                        prop1++;
                        gameManager.UpdateProp();
                        break;
                    case 2:
                        prop2++;
                        gameManager.UpdateProp();
                        break;
                }
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("道具领取失败");
            }
        }
    }

    /// <summary>
    /// 修改道具使用信息外部调用
    /// </summary>
    public void UserDaoJu()
    {
        // Reports one use of the prop in prop_type. This request does not change prop1 or prop2.
        StartCoroutine(PostUpdateDaoju(postupdatedaoju));
    }

    /// <summary>
    /// 修改道具使用信息
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator PostUpdateDaoju(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype" }
           , new string[] { prop_type.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // The signature covers only "ptype" plus the prop type value.
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post["ptype"] = prop_type.ToString();

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url, post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("使用道具" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // Success is only logged; no state or UI changes here.
                Debug.Log("使用道具成功");
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("使用道具失败");
            }
        }
    }

    /// <summary>
    /// 排名列表
    /// </summary>
    public void UpdateRank()
    {
        //获取排名列表
        StartCoroutine(GetRank(getrank, 1));
        // Starts both leaderboard requests concurrently; either may finish first.
        StartCoroutine(GetRank(getrank, 2));
    }

    /// <summary>
    /// 获取排名列表
    /// </summary>
    /// <param name="url"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    IEnumerator GetRank(string url, int type)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype", "currentPage", "pageSize" }
           , new string[] { type.ToString(), "1", "10" });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // The signed string is "currentPage1pageSize10ptype<type>", matching the query below.
        sign = Encryption(sign);

        url = theURL + url + "?ptype=" + type + "&currentPage=1&pageSize=10";

        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("类型" + type + "排名" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                JArray mlist = JArray.Parse(obj["data"]["mlist"].ToString());
                // The cap keeps indexes inside the 10-slot arrays even if the server returns more
                // rows.
                int ranknub = Math.Min(mlist.Count, 10);
                //1找物体 2找不同
                for (int i = 0; i < ranknub; i++)
                {
                    JObject json = JObject.Parse(mlist[i].ToString());
                    // Type 1 fills the _thing rows and any other type fills the _different rows.
                    if (type == 1)
                    {
                        imgurl_rank_thing[i] = json["headimg"].ToString();
                        nickname_rank_thing[i] = json["nickname"].ToString();
                        staramount_rank_thing[i] = int.Parse(json["staramount"].ToString());
                    }
                    else
                    {
                        imgurl_rank_different[i] = json["headimg"].ToString();
                        nickname_rank_different[i] = json["nickname"].ToString();
                        staramount_rank_different[i] = int.Parse(json["staramount"].ToString());
                    }
                }

                // The stored count lets the UI draw only the rows this reply filled.
                if (type == 1)
                {
                    ranknub_thing = ranknub;
                    // currentrank is kept as text, exactly as the server sends it.
                    currentrank_thing = obj["data"]["currentrank"].ToString();
                    gameManager.UpdateRank_Thing();
                }
                else
                {
                    ranknub_different = ranknub;
                    currentrank_different = obj["data"]["currentrank"].ToString();
                    gameManager.UpdateRank_Different();
                }
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("排名获取失败");
            }
        }
    }
    #endregion
    #region 气泡与红包请求
    /// <summary>
    /// 气泡广告记录
    /// </summary>
    /// <returns></returns>
    IEnumerator QiPaoGuangGao(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //计算md5密钥
        sign = publickey + timespan + nonce + privatekey;
        // No parameters, so the signature is publickey + timespan + nonce + privatekey, and the
        // POST body is an empty form.
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> post = new Dictionary<string, string>();

        UnityWebRequest request = UnityWebRequest.Post(url, post);
        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("气泡广告记录" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // The bubble reward is a two-step chain: a successful record request starts the
                // KTQiPao call.
                StartCoroutine(KTQiPao(postktqipao));
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("气泡广告记录失败");
            }
        }
    }
    /// <summary>
    /// 开通气泡红包
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator KTQiPao(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //计算md5密钥
        sign = publickey + timespan + nonce + privatekey;
        // Signed the same way as QiPaoGuangGao: no parameters and an empty body.
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> post = new Dictionary<string, string>();

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url, post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("气泡红包" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // data.redtips here is the reward amount, not the bubble count stored by
                // GetUserbasic.
                redtipsreward = int.Parse(obj["data"]["redtips"].ToString());

                //动画气泡开始结束
                gameManager.GetBubble();

                //红包雨触发开始
                redPaperManager.GetRedPaper(redtipsreward);
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("气泡红包失败");
            }
        }
    }

    /// <summary>
    /// 激励广告回调（无论正常与否，回调都执行广告请求逻辑）
    /// </summary>
    public void CallBackReward()
    {
        // Registered in Start as the reward-video close callback. rewardtype 1 starts the bubble
        // chain, 2 starts the prop reward, and any other value does nothing.
        switch (gameManager.rewardtype)
        {
            case 1:
                StartCoroutine(QiPaoGuangGao(postqipaoguanggao));
                break;
            case 2:
                StartCoroutine(PostModifyDaoJu(postmodifydaoju));
                break;
        }
    }

    /// <summary>
    /// 提现
    /// </summary>
    public void Tixian()
    {
        // withdrawalprice must be set before this call.
        StartCoroutine(TiXian(posttixian));
    }

    /// <summary>
    /// 提现请求
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator TiXian(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "price" }
           , new string[] { withdrawalprice });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Signs "price" plus the withdrawalprice string.
        sign = Encryption(sign);

        url = theURL + url;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post["price"] = withdrawalprice;

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url, post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("提现" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                //获取三个提现额度
                JArray listredprice = JArray.Parse(obj["data"]["listredprice"].ToString());
                // The reply includes the updated three withdrawal amounts, which overwrite
                // tixiannub before the UI is refreshed.
                for (int i = 0; i < listredprice.Count; i++)
                {
                    JObject json = JObject.Parse(listredprice[i].ToString());
                    tixiannub[i] = int.Parse(json["suramount"].ToString());
                }

                //更改提现额度状态
                redPaperManager.UpdateTiXianNub();

                //重新获取余额与提现记录
                StartCoroutine(GetUserbasic(getuserbasic));
                // Balance and history are fetched again rather than being adjusted locally.
                StartCoroutine(GetListTxlog(getlisttxlog));

                //提现提示
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("提现成功");
            }
            else
            {
                // The server message is shown on failure as well as on success.
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("提现失败");
            }
        }
    }

    /// <summary>
    /// 提现记录
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator GetListTxlog(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "currentPage", "pageSize" }
           , new string[] { "1", "100" });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Signs "currentPage1pageSize100", matching the fixed query below.
        sign = Encryption(sign);

        // Only the first 100 records are requested, matching the record array sizes.
        url = theURL + url + "?currentPage=1&pageSize=100";

        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("提现记录" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                JArray mlist = JArray.Parse(obj["data"]["mlist"].ToString());
                // recordnub tells the UI how many rows are valid; rows after it keep older data.
                recordnub = mlist.Count;

                //放入提现记录数据
                for(int i = 0; i < mlist.Count; i++)
                {
                    // Each record's addtime, result and price are stored as text.
                    JObject json = JObject.Parse(mlist[i].ToString());
                    record_addtime[i] = json["addtime"].ToString();
                    record_result[i] = json["result"].ToString();
                    record_price[i] = json["price"].ToString();
                }

                Debug.Log("提现记录获取成功");

                //放入数据成功之后，对应的单个记录应该进行更改
                redPaperManager.UpdateRecord();
            }
            else
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("提现记录获取失败");
            }
        }
    }
    #endregion
    #region 防沉迷
    /// <summary>
    /// Started after the native SDK login. Its reply decides whether the game opens at once or the
    /// real-name flow runs first.
    /// </summary>
    IEnumerator GetModelAntiobsession(string url)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype" }
           , new string[] { yxtype.ToString() });

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Signs "ptype" with yxtype, giving "ptype6".
        sign = Encryption(sign);

        url = theURL + url + "?ptype=" + yxtype;

        //请求数据
        UnityWebRequest request = UnityWebRequest.Get(url);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("获取用户是否成年" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();
            if (code == 200)
            {
                // Both flags must be "true" or "false" text; bool.Parse throws otherwise.
                isadult = bool.Parse(obj["data"]["isadult"].ToString());
                iscertification = bool.Parse(obj["data"]["iscertification"].ToString());

                //如果已经成年，直接进入游戏
                if (isadult == true)
                {
                    // An adult player goes straight in, with the same follow-up loads as the phone
                    // and visitor logins.
                    gameManager.CloseLoading();
                    gameManager.LoginSuccess();
                    StartCoroutine(GetUserbasic(getuserbasic));
                    StartCoroutine(GetGuanKa(getguanka, 1));
                    StartCoroutine(GetRank(getrank, 1));
                    StartCoroutine(GetGuanKa(getguanka, 2));
                    StartCoroutine(GetRank(getrank, 2));
                    StartCoroutine(GetListTxlog(getlisttxlog));
                }
                else//否则，弹出防沉迷认证
                {
                    // Loading closes before the native real-name prompt opens.
                    gameManager.CloseLoading();

                    //用来判断微信登录之后，实名认证的情况
                    normallogin = true;
                    Debug.Log("微信登陆");
                    AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject AJO = jo.GetStatic<AndroidJavaObject>("currentActivity");
                    // The native side then calls ReadyToLogin or StopLogin with its outcome.
                    AJO.Call("RealnameLogin");
                }
            }
            else
            {
                // A non-200 code is only logged. No toast is shown and the loading UI is not
                // closed here.
                Debug.Log("获取用户是否成年失败" + message);
            }
        }
    }

    public void ReadyToLogin(string info)
    {
        // The info string is passed on as the device value reported to the server.
        StartCoroutine(DelayLogin(info));
    }
    IEnumerator DelayLogin(string device)
    {
        // The one-second wait uses scaled time, and it gives a StopLogin call time to clear
        // normallogin first. If the time scale is zero the wait does not end.
        yield return new WaitForSeconds(1f);

        Debug.Log("实名延迟登录" + normallogin);
        if (normallogin)
        {
            // The certification update is started but not awaited. Entering the game and the data
            // loads start in the same frame.
            StartCoroutine(EditAntiobsession(editantiobsession, device));
            gameManager.LoginSuccess();
            StartCoroutine(GetUserbasic(getuserbasic));
            StartCoroutine(GetGuanKa(getguanka, 1));
            StartCoroutine(GetRank(getrank, 1));
            StartCoroutine(GetGuanKa(getguanka, 2));
            StartCoroutine(GetRank(getrank, 2));
            StartCoroutine(GetListTxlog(getlisttxlog));
        }
        else
        {
            // Taken when StopLogin has cleared normallogin; the game is not entered.
            gameManager.FCM_ToOpen();
        }
    }

    public void StopLogin(string info)
    {
        // Clearing the flag makes a pending DelayLogin show the anti-addiction screen instead of
        // logging in.
        normallogin = false;

        Debug.Log("未成年回调"+ normallogin);

        // Expects "underagetype,start,end,logintype". Fewer than four fields throws
        // IndexOutOfRangeException, and non-numeric first or fourth fields make int.Parse throw.
        string[] underageinfo = info.Split(',');
        underagetype = int.Parse(underageinfo[0]);
        string start = underageinfo[1];
        string end = underageinfo[2];
        logintype = int.Parse(underageinfo[3]);

        Debug.Log(underagetype + ":::" + start + ":::" + end + ":::" + logintype);

        // start and end are passed on as received.
        gameManager.FCM_Open(start, end);
    }

    IEnumerator EditAntiobsession(string url,string device)
    {
        //请求时间戳
        timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();

        //获得随机数
        nonce = Guid.NewGuid().ToString();

        //填参数并得到拼接字符串
        GetDictionaryString(new string[] { "ptype" , "isadult" ,"iscertification" ,"device" }
           , new string[] { yxtype.ToString(), "true", "true", device});

        //计算md5密钥
        sign = publickey + timespan + nonce + parameter + privatekey;
        // Sorted keys give "device<device>isadulttrueiscertificationtrueptype6" as the signed
        // parameter string.
        sign = Encryption(sign);

        url = theURL + url;

        // The body sends fixed "true" values for both flags, together with the device string from
        // the native callback.
        Dictionary<string, string> post = new Dictionary<string, string>();
        post["ptype"] = yxtype.ToString();
        post["isadult"] = "true";
        post["iscertification"] = "true";
        post["device"] = device;

        //请求数据
        UnityWebRequest request = UnityWebRequest.Post(url, post);

        //添加header
        request.SetRequestHeader("Authorization", "Bearer " + token);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timespan);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if(request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string data = request.downloadHandler.text;

            Debug.Log("实名成功" + data);
            //获取data
            JObject obj = (JObject)JsonConvert.DeserializeObject(data);
            code = int.Parse(obj["code"].ToString());
            string message = obj["message"].ToString();

            // Only a failure is reported to the player; a success is only logged above.
            if (code != 200)
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("实名修改失败");
            }
        }
    }
    #endregion
}
