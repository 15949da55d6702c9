/*
 * Runs the two puzzle modes, find-the-differences (gametype 1) and find-the-thing (gametype 2),
 * and switches the many UI canvases around them. A round goes GameStart, then LoadImg plus
 * JsonReadFindDifferent or JsonReadFindThing, which lay out hit regions through ButtonControl and
 * ask ImageManager for the pictures; CloseLoadImg then leads to ImgLoadSuccess, which starts a
 * 120-second countdown that Update ticks. Taps arrive in JudgeButton, which either scores a region
 * or takes 20 seconds off; Update or AddScore ends the round through GameSuccess or GameOver, and
 * the result is sent to HttpManager. Login, agreement prompts, rankings, wallet, ad and
 * anti-addiction panels are driven from the same component and read HttpManager's fields.
 */
#pragma warning disable CS8618

using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using YFAPI.ADV;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// These are resolved once in Start from the object tagged "GameManager"; each must sit on that
    /// object, or later calls on it fail with a null reference.
    /// </summary>
    private ButtonControl buttoncontrol;
    private LevelManager levelmanager;
    private SoundManager soundManager;
    private FrameAnimtion3D frameanimtion3d;
    private HttpManager httpManager;
    private ImageManager imageManager;
    private RedPaperManager redPaperManager;
    private GuideManager guideManager;

    public GameObject canvas_game_finddifferent;
    public GameObject canvas_game_findthing;
    public GameObject canvas_level_finddifferent;
    public GameObject canvas_level_findthing;
    public GameObject canvas_home;
    public GameObject canvas_login;
    public GameObject canvas_register;
    public GameObject canvas_enter;
    public GameObject canvas_gamesuccess;
    public GameObject canvas_gameover;
    public GameObject canvas_isexit;
    public GameObject canvas_setup;
    public GameObject canvas_useragreement;
    public GameObject canvas_privacy;
    public GameObject canvas_aboutus;
    public GameObject canvas_privacy_open;
    public GameObject canvas_useragreement_open;
    public GameObject canvas_loading;
    public GameObject canvas_rank;
    public GameObject canvas_rank_different;
    public GameObject canvas_rank_thing;
    public GameObject canvas_load;
    public GameObject canvas_mywallet;
    public GameObject canvas_withdrawal;
    public GameObject canvas_bubblead;
    public GameObject canvas_getbubbleredpaper;
    public GameObject canvas_fcm;

    public Text text_myrank_different;
    public Text text_myrank_thing;

    public RawImage head;
    public Text nickname;

    public InputField account_login;
    public InputField password_login;
    public InputField account_register;
    public InputField password_register;
    public InputField passwordagain_register;
    public InputField email_register;

    public RawImage differentimage1;
    public RawImage differentimage2;

    public RawImage findthingimage;
    public GameObject thingprefab;
    public GameObject thingparent;
    /// <summary>
    /// Holds the prefab copies made by UpdateThingImage, one per target, so DestroyThing can remove
    /// them; with 10 slots a level can have at most 10 targets.
    /// </summary>
    private GameObject[] thingimage = new GameObject[10];

    public Image slider_load;
    /// <summary>
    /// isload and loadtime drive the loading bar in Update: while isload is set, loadtime counts
    /// down from 5 seconds, and reaching zero is treated as a failed load.
    /// </summary>
    private bool isload;
    private float loadtime = 5;

    public GameObject gameoverscore;
    public int gametype; //0无游戏 1找不同 2数字找物体
    private int nowlv;
    public int findthingbestlv;
    public int finddifferentbestlv;
    private int starlv;

    /// <summary>
    /// One flag per large hit region of the current round, set the first time that region is found;
    /// cleared by UpdateButtonStatue when a round starts.
    /// </summary>
    private bool[] buttonclick = new bool[10];
    private int thebuttonNub;

    private bool iscountdown;
    public Text countdowntext;
    public Text scoretext;
    public int score;
    public int gametime;
    public float timer;
    public Text downtime;
    public Text prop_tipstext;
    public Text prop_addtimetext;
    private int prop_tipsnub = 2;
    private int prop_addtimenub = 2;
    /// <summary>
    /// Set only when a round actually begins (ImgLoadSuccess) and cleared once it is settled or
    /// abandoned, so the timeout check in Update settles each round at most once.
    /// </summary>
    private bool isover;

    public GameObject[] pos = new GameObject[1195];

    private string from_path;
    private string file_name;

    string[] image_thing = new string[10];
    private string image_name1;
    private string image_name2;
    private string image_name3;

    /// <summary>
    /// Flat list of the small-button position indices of every region in the level; region j owns
    /// entries buttonnub[j] up to but not including buttonnub[j + 1].
    /// </summary>
    private int[] thepos = new int[500];
    /// <summary>
    /// Start offsets of each region in thepos, plus one closing offset; for example regions
    /// "12,13,40" and "7,8" give buttonnub = {0, 3, 5}.
    /// </summary>
    private int[] buttonnub = new int[10];

    private int pointnub;
    private string buttonpos;

    private int buttonmax;
    private int buttonmin;

    private bool isRight;

    public GameObject tipsbox;
    private float tipsshowtime;
    private bool isshowtips;

    private bool music = true;
    private bool source = true;

    /// <summary>
    /// Persisted in PlayerPrefs under "istheone": 0 until the first-run privacy and agreement
    /// prompts have been accepted, then 1.
    /// </summary>
    private int istheone;
    /// <summary>
    /// Mirrors the agreement checkbox (AgreeToggle); every agreement panel refuses to close while
    /// it is false.
    /// </summary>
    public bool cantonext;
    public GameObject button_BGM;
    public GameObject button_Source;
    public Text levelthingpage;
    public Text leveldifferentpage;

    private int thing_page = 1;
    private int different_page = 1;

    /// <summary>
    /// 0 until the privacy (thisispone) or user agreement (thisisuone) panel opened from settings
    /// has been closed once; while 0, opening that panel clears cantonext so the checkbox has to be
    /// ticked again.
    /// </summary>
    private int thisispone;
    private int thisisuone;
    public bool isvisitor;
    /// <summary>
    /// Guards the login request so that repeated IsFirst calls send WXLogin or VisitorsLogin only
    /// once per session.
    /// </summary>
    private bool islogin;

    /// <summary>
    /// Gate checked by ToLogin; set to true again in Start.
    /// </summary>
    public bool ison = true;
    public int rewardtype;//0关闭不奖励 1开启直接奖励 2开启激励视频
    void Start()
    {
        // Every canvas is put into its start state here, with the home and enter canvases both
        // shown.
        buttoncontrol = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ButtonControl>();
        levelmanager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<LevelManager>();
        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
        imageManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ImageManager>();
        redPaperManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<RedPaperManager>();
        guideManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GuideManager>();
        canvas_game_finddifferent.SetActive(false);
        canvas_game_findthing.SetActive(false);
        canvas_level_finddifferent.SetActive(false);
        canvas_level_findthing.SetActive(false);
        canvas_home.SetActive(true);
        canvas_login.SetActive(false);
        canvas_register.SetActive(false);
        canvas_enter.SetActive(true);
        canvas_gamesuccess.SetActive(false);
        canvas_gameover.SetActive(false);
        canvas_isexit.SetActive(false);
        canvas_setup.SetActive(false);
        canvas_useragreement.SetActive(false);
        canvas_useragreement_open.SetActive(false);
        canvas_privacy.SetActive(false);
        canvas_privacy_open.SetActive(false);
        canvas_loading.SetActive(false);
        canvas_rank.SetActive(false);
        canvas_load.SetActive(false);
        canvas_mywallet.SetActive(false);
        canvas_withdrawal.SetActive(false);
        canvas_bubblead.SetActive(false);
        canvas_getbubbleredpaper.SetActive(false);
        ison = true;
        downtime.gameObject.SetActive(false);
        prop_tipstext.text = prop_tipsnub.ToString();
    }

    void Update()
    {
        // Settlement runs before the countdown step, so a penalty that pushes gametime below zero
        // ends the round on the next frame even between ticks; for example 15 seconds left and a
        // miss gives -5 and settles at once.
        if (gametime < 0 && isover)
        {
            iscountdown = false;
            countdowntext.gameObject.SetActive(false);
            isover = false;
            // A round counts as won with up to two targets left unfound: with pointnub 5, a score
            // of 3 or more goes to GameSuccess and 2 or less to GameOver.
            if (score >= pointnub - 2)
            {
                GameSuccess();
            }
            else
            {
                GameOver();
            }
        }

        if (iscountdown)
        {
            // Minutes and seconds come from gametime before this tick's decrement, so the text
            // shows the previous second; at gametime 75 it shows "01：15" and gametime becomes 74.
            int i = gametime / 60;
            float j = gametime % 60;
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                // The timer resets to zero instead of subtracting one second, so each tick of the
                // countdown lasts at least one second of frame time.
                timer = 0;
                gametime--;

                // The leading "0" assumes single-digit minutes, and the format item pads the
                // seconds to two digits, so 5 seconds shows as "05".
                countdowntext.text = "0" + i.ToString() + "：" + string.Format("{00:00}", j);
                if (gametime < 0)
                {
                    countdowntext.gameObject.SetActive(false);
                }
            }
        }

        if (isshowtips)
        {
            tipsshowtime -= Time.deltaTime;
            if (tipsshowtime < 0)
            {
                isshowtips = false;
                tipsbox.SetActive(false);
            }
        }

        if (isload)
        {
            loadtime -= Time.deltaTime;
            // Fill rises from 0 to 1 over the 5 seconds; at loadtime 2 it is (5 - 2) / 5 = 0.6.
            slider_load.fillAmount = (5 - loadtime) / 5;
            if (loadtime < 0)
            {
                // On timeout the timer is reset so that the next LoadImg starts a full 5 seconds
                // again.
                loadtime = 5;
                isload = false;
                canvas_load.SetActive(false);
                AndroidMgr.ShowAndroidMessage("加载失败，请检查网络");
            }
        }
    }

    /// <summary>
    /// The part before the first comma is parsed as the login type, so the string must contain a
    /// comma and begin with an integer; "0,..." marks the player as a visitor, and any other value
    /// leaves isvisitor as it was.
    /// </summary>
    public void CallBackModifyLoginType(string logintypeandurl)//onCreate调
    {
        Debug.Log("oncreater调" + logintypeandurl);
        int length = logintypeandurl.IndexOf(",");
        int logintype = int.Parse(logintypeandurl.Substring(0, length));
        if (logintype == 0)
        {
            isvisitor = true;
        }
    }

    /// <summary>
    /// Non-visitors are shown the privacy prompt until istheone is 1, and only then does the WeChat
    /// login go out; visitors skip the prompt, have istheone stored as 1 and log in as visitors.
    /// </summary>
    private void JudgeLoginType()//游戏登录
    {
        if (!isvisitor)
        {
            // The current field value is passed as the default, so a missing key keeps whatever
            // istheone already holds.
            istheone = PlayerPrefs.GetInt("istheone", istheone);
            Debug.Log(istheone);
            if (istheone == 0)//刷新之后 重新判断 确保隐私协议弹出
            {
                canvas_privacy_open.gameObject.SetActive(true);
            }
            else
            {
                if (!islogin)
                {
                    islogin = true;
                    httpManager.WXLogin();
                }
            }
        }
        else
        {
            istheone = 1;
            PlayerPrefs.SetInt("istheone", istheone);
            if (!islogin)
            {
                islogin = true;
                httpManager.VisitorsLogin();
            }
        }
    }

    public void IsFirst()//是否刚刚打开游戏 以此判断是否弹出隐私协议
    {
        JudgeLoginType();
    }

    /// <summary>
    /// A level opens only if it is at most one past the best level cleared in that mode, so with a
    /// best of 4, level 5 starts and level 6 is refused; level 101 (differences) and level 151
    /// (things) are refused as past the last level.
    /// </summary>
    public void GameStart(int lv)//开始游戏
    {
        if (gametype == 1)//找不同
        {
            if (lv > finddifferentbestlv + 1)
            {
                AndroidMgr.ShowAndroidMessage("关卡尚未解锁");
                return;
            }
            else
            {
                if (lv == 101)
                {
                    AndroidMgr.ShowAndroidMessage("已达到当前最高关卡");
                    return;
                }
                // The loading overlay and its 5-second timeout start before the level file is
                // read; the round only begins once CloseLoadImg is called for the level.
                LoadImg();
                canvas_gameover.SetActive(false);
                canvas_gamesuccess.SetActive(false);

                JsonReadFindDifferent(lv);//读取关卡信息
                // nowlv is stored after the layout is built, and it is what Next, Again and the
                // result upload use.
                nowlv = lv;
            }
        }
        else if (gametype == 2)//找物体
        {
            if (lv > findthingbestlv + 1)
            {
                AndroidMgr.ShowAndroidMessage("关卡尚未解锁");
                return;
            }
            else
            {
                if (lv == 151)
                {
                    AndroidMgr.ShowAndroidMessage("已达到当前最高关卡");
                    return;
                }
                LoadImg();
                canvas_gameover.SetActive(false);
                canvas_gamesuccess.SetActive(false);

                JsonReadFindThing(lv);//读取关卡信息
                nowlv = lv;
            }
        }
    }

    /// <summary>
    /// Reads Resources "FindDifferent/a{lv}" and expects "pointnub" plus a "buttoninfo" array whose
    /// entries hold "buttonpos", a comma-separated list of integer position indices for one region.
    /// </summary>
    public void JsonReadFindDifferent(int lv)//json读取文件 找不同
    {
        file_name = "FindDifferent/a" + lv.ToString();
        string jsonString = Resources.Load<TextAsset>(file_name).text;
        Debug.Log(jsonString);
        JObject o = (JObject)JsonConvert.DeserializeObject(jsonString);
        pointnub = int.Parse(o["pointnub"].ToString());

        Debug.Log("总按钮" + pointnub.ToString());

        JArray buttoninfo = JArray.Parse(o["buttoninfo"].ToString());//数组

        for (int j = 0; j < buttoninfo.Count; j++)//锚定按钮区域
        {
            JObject buttoninfos = JObject.Parse(buttoninfo[j].ToString());//对象个数
            buttonpos = buttoninfos["buttonpos"].ToString();//区块大小、个数
            string[] buttonpositions = buttonpos.Split(',');//小按钮数组

            // Offsets accumulate across regions: each region starts where the previous one ended,
            // so a 3-button region followed by a 2-button one fills thepos[0..2] and thepos[3..4].
            if(j==0)
            {
                buttonnub[j] = 0;//第一个大按钮下开始的位置
                buttonnub[j + 1] = buttonpositions.Length;//第二个大按钮位置
            }
            else
            {
                buttonnub[j + 1] = buttonpositions.Length + buttonnub[j];//从第二个大按钮开始 新的大按钮开始下标等于上一个按钮加新按钮下小按钮个数
            }
            bool firstgetpos = false;
            int l = 0;
            buttonmax = 0;
            buttonmin = 0;
            int[] paixu = new int[buttonnub[j + 1] - buttonnub[j]];
            for (int k = buttonnub[j]; k < buttonnub[j + 1]; k++)
            {
                paixu[l] = int.Parse(buttonpositions[l]);
                thepos[k] = int.Parse(buttonpositions[l]);
                // Each small button is created with its flat index k, which is the number
                // JudgeButton later receives when it is tapped.
                buttoncontrol.InstanceButton(k, thepos[k]);//加载按钮
                l++;
                // The first position of the region seeds both extremes, so the min and max are
                // taken only over this region's values and not the zeros set above.
                if (!firstgetpos)
                {
                    firstgetpos = true;
                    buttonmax = thepos[k];
                    buttonmin = thepos[k];
                }
                if (buttonmax < thepos[k])//按钮分布最大最小值
                {
                    buttonmax = thepos[k];
                }
                if (buttonmin > thepos[k])
                {
                    buttonmin = thepos[k];
                }
            }
            for (int n = 0; n < paixu.Length - 1; n++)
            {
                for (int m = 0; m < paixu.Length - 1 - n; m++)   //每次都把最大值排在最后       
                {
                    if (paixu[m] > paixu[m + 1])
                    {
                        int temp = paixu[m + 1];
                        paixu[m + 1] = paixu[m];
                        paixu[m] = temp;
                    }
                }
            }
            // Passes the region's smallest and largest position index so ButtonControl can place
            // the region's centre from them.
            buttoncontrol.CountCenter(j, buttonmax, buttonmin);//计算区块中心点
        }
        // Image loading starts only after every region's buttons exist; the second argument
        // selects the mode (1 for differences).
        imageManager.ShowNativeTexture(lv, 1, pointnub);//加载图片
    }

    /// <summary>
    /// Same layout process as JsonReadFindDifferent, but reads "FindThing/b{lv}" and asks
    /// ImageManager for mode 2 pictures.
    /// </summary>
    public void JsonReadFindThing(int lv)//json读取文件 找物体
    {
        file_name = "FindThing/b" + lv.ToString();
        string jsonString = Resources.Load<TextAsset>(file_name).text;
        Debug.Log(jsonString);
        JObject o = (JObject)JsonConvert.DeserializeObject(jsonString);
        pointnub = int.Parse(o["pointnub"].ToString());

        Debug.Log(pointnub);

        JArray buttoninfo = JArray.Parse(o["buttoninfo"].ToString());

        for (int j = 0; j < buttoninfo.Count; j++)
        {
            JObject buttoninfos = JObject.Parse(buttoninfo[j].ToString());
            buttonpos = buttoninfos["buttonpos"].ToString();
            string[] buttonpositions = buttonpos.Split(',');
            Debug.Log("大按钮下的小按钮个数" + buttonpositions.Length.ToString());
            if (j == 0)
            {
                buttonnub[j] = 0;
                buttonnub[j + 1] = buttonpositions.Length;
            }
            else
            {
                buttonnub[j + 1] = buttonpositions.Length + buttonnub[j];
            }
            bool firstgetpos = false;
            int l = 0;
            buttonmax = 0;
            buttonmin = 0;
            int[] paixu = new int[buttonnub[j + 1] - buttonnub[j]];
            for (int k = buttonnub[j]; k < buttonnub[j + 1]; k++)
            {
                paixu[l] = int.Parse(buttonpositions[l]);
                thepos[k] = int.Parse(buttonpositions[l]);
                buttoncontrol.InstanceButton(k, thepos[k]);
                l++;
                if (!firstgetpos)
                {
                    firstgetpos = true;
                    buttonmax = thepos[k];
                    buttonmin = thepos[k];
                }
                if (buttonmax < thepos[k])
                {
                    buttonmax = thepos[k];
                }
                if (buttonmin > thepos[k])
                {
                    buttonmin = thepos[k];
                }
            }
            for (int n = 0; n < paixu.Length - 1; n++)
            {
                for (int m = 0; m < paixu.Length - 1 - n; m++)   //每次都把最大值排在最后       
                {
                    if (paixu[m] > paixu[m + 1])
                    {
                        int temp = paixu[m + 1];
                        paixu[m + 1] = paixu[m];
                        paixu[m] = temp;
                    }
                }
            }
            buttoncontrol.CountCenter(j, buttonmax, buttonmin);
        }
        imageManager.ShowNativeTexture(lv, 2, pointnub);
    }

    /// <summary>
    /// Creates one prefab copy per target under thingparent and gives it the texture from Resources
    /// "d{lv}-{i+3}", so level 7 loads "d7-3", "d7-4" and so on.
    /// </summary>
    public void UpdateThingImage(int lv)//更新物体图片
    {
        for (int i = 0; i < pointnub; i++)
        {
            thingimage[i] = Instantiate(thingprefab);
            thingimage[i].transform.parent = thingparent.transform;
            image_thing[i] = "d" + lv.ToString() + "-" + (i + 3);
            thingimage[i].GetComponent<RawImage>().texture = (Texture2D)Resources.Load(image_thing[i]);
        }
    }

    /// <summary>
    /// Destroys as many entries as the current pointnub, so it must run before pointnub is changed
    /// by the next level's file.
    /// </summary>
    public void DestroyThing()//销毁物体图片
    {
        for (int i = 0; i < pointnub; i++)
        {
            Destroy(thingimage[i]);
        }
    }

    /// <summary>
    /// Shows the prop counts held by HttpManager, not the local prop_tipsnub and prop_addtimenub.
    /// </summary>
    public void UpdateProp()//更新道具显示
    {
        prop_tipstext.text = httpManager.prop1.ToString();
        prop_addtimetext.text = httpManager.prop2.ToString();
    }

    /// <summary>
    /// nub is the flat index of a tapped small button; it is matched to the region i with
    /// buttonnub[i] &lt;= nub &lt; buttonnub[i + 1], so with offsets {0, 3, 5} index 4 belongs to
    /// region 1.
    /// </summary>
    public void JudgeButton(int nub)//按钮判断
    {
        Debug.Log("判断按钮");
        for (int i = 0; i < pointnub; i++)
        {
            if (nub >= buttonnub[i] && nub < buttonnub[i + 1])
            {
                // A hit marks the tap as right even when the region was already found, so tapping
                // a found region again neither scores nor costs time.
                isRight = true;
                if (!buttonclick[i])
                {
                    if (source)
                    {
                        soundManager.Audio_Find();
                    }
                    buttonclick[i] = true;
                    buttoncontrol.RightShow(i);
                    AddScore();//加分
                    // In find-the-thing mode the matching target image is also updated through
                    // ImageManager.
                    if (gametype == 2)
                    {
                        imageManager.FindThingShow(i);
                    }
                }
            }
        }
        if (!isRight)
        {
            DeductTime();//扣时间
        }
        else
        {
            // isRight is a field, so it is reset here so the next tap starts out as a miss.
            isRight = false;
        }
    }

    public void AddScore()//加分
    {
        Debug.Log("加分");
        score++;
        scoretext.text = string.Format("已找出" + score.ToString() + "/" + pointnub.ToString());
        // Finding every target ends the round at once without waiting for the clock; GameSuccess
        // stops the countdown, so the timeout settlement in Update does not run for this round.
        if (score == pointnub)//模拟找物
        {
            GameSuccess();
        }
    }

    public void DeductTime()//扣除时间
    {
        if (score < pointnub)//游戏结束后不扣时间
        {
            if (source)
            {
                soundManager.Audio_Error();
            }
            Debug.Log("扣时间");
            // The penalty can take gametime below zero, which Update then treats as the end of the
            // round.
            gametime -= 20;
            downtime.text = "-20s";
            StartCoroutine(TimeChange());
        }
    }

    public void UpdateButtonStatue()//更改按钮点击情况
    {
        // Clears all 10 slots regardless of pointnub, so no found flag carries over from a
        // previous round.
        for (int i = 0; i < 10; i++)
        {
            buttonclick[i] = false;
        }
    }

    IEnumerator TimeChange()//时间变化
    {
        downtime.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        downtime.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses a hint only while the player has one and targets remain: the count is decremented
    /// locally, reported through UserDaoJu with prop_type 1, and the first unfound region in index
    /// order is highlighted.
    /// </summary>
    public void ShowTips()//提示
    {
        if (httpManager.prop1 > 0 && score < pointnub)
        {
            if (source)
            {
                soundManager.Audio_Tips();
            }
            httpManager.prop1--;
            prop_tipstext.text = httpManager.prop1.ToString();
            httpManager.prop_type = 1;
            httpManager.UserDaoJu();
            for (int i = 0; i < pointnub; i++)
            {
                if (!buttonclick[i])
                {
                    thebuttonNub = i;
                    buttoncontrol.TipsShow(thebuttonNub);
                    Debug.Log("提示" + i);
                    break;
                }
            }
        }
        else
        {
            // With no hints left, rewardtype 2 and prop_type 1 are stored before the rewarded ad
            // is shown, recording that the ad was asked for to get a hint; a negative count or a
            // finished round does nothing.
            if (httpManager.prop1 == 0)
            {
                rewardtype = 2;
                httpManager.prop_type = 1;
                UnitySingleton<YFAdvMgr>.Instance.ShowExpressRewardAd();
            }
        }
    }

    /// <summary>
    /// Adds 20 seconds only while the player holds an extra-time prop and the score is below 3,
    /// reporting the use with prop_type 2; with none left it requests a rewarded ad in the same way
    /// as ShowTips.
    /// </summary>
    public void AddTime()//加时
    {
        if (httpManager.prop2 > 0 && score < 3)
        {
            if (source)
            {
                soundManager.Audio_Addtime();
            }
            httpManager.prop2--;
            prop_addtimetext.text = httpManager.prop2.ToString();
            httpManager.prop_type = 2;
            httpManager.UserDaoJu();
            gametime += 20;
            downtime.text = "+20s";
            StartCoroutine(TimeChange());
        }
        else
        {
            if (httpManager.prop2 == 0)
            {
                rewardtype = 2;
                httpManager.prop_type = 2;
                UnitySingleton<YFAdvMgr>.Instance.ShowExpressRewardAd();
            }
        }
    }

    /// <summary>
    /// The background music stops on every call, but the lose screen is shown only when the score
    /// is under the win threshold of pointnub - 2, the same threshold Update uses.
    /// </summary>
    public void GameOver()//游戏结束
    {
        soundManager.Audio_StopBGM();
        if (score < pointnub - 2)
        {
            StartCoroutine(DelayGameLose());
        }
    }

    public void GameSuccess()//游戏胜利
    {
        soundManager.Audio_StopBGM();
        iscountdown = false;
        countdowntext.gameObject.SetActive(false);
        StartCoroutine(DelayGameSuccess());
    }

    /// <summary>
    /// After a 1.5-second pause the round's buttons and target images are removed, the success
    /// canvas is shown, the stars are set, and the result is sent to HttpManager.
    /// </summary>
    IEnumerator DelayGameSuccess()//延时游戏胜利
    {
        yield return new WaitForSeconds(1.5f);
        buttoncontrol.DestroyButtonBig();
        if (source)
        {
            soundManager.Audio_Success();
        }
        if (gametype == 1)
        {
            canvas_game_finddifferent.SetActive(false);
        }
        else if (gametype == 2)
        {
            canvas_game_findthing.SetActive(false);
            imageManager.DestoryThing(pointnub);
        }
        canvas_gamesuccess.SetActive(true);

        // Children 3, 4 and 5 of gameoverscore are the three stars: all targets give 3 stars, one
        // missing gives 2, two missing gives 1; any lower score leaves starlv as it was.
        if (score == pointnub)//星级判定
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(true);
            starlv = 3;
        }
        else if (score == pointnub - 1)
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(false);
            starlv = 2;
        }
        else if (score == pointnub - 2)
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(false);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(false);
            starlv = 1;
        }
        levelmanager.UpdateStar(nowlv, starlv);
        //闯关更新
        if (gametype == 1)
        {
            if (finddifferentbestlv < nowlv)
            {
                finddifferentbestlv = nowlv;
            }
            httpManager.ptype = 2;
        }
        else if (gametype == 2)
        {
            if (findthingbestlv < nowlv)
            {
                findthingbestlv = nowlv;
            }
            httpManager.ptype = 1;
        }
        httpManager.UpdateGuanKa(nowlv, starlv, score);
    }

    /// <summary>
    /// Waits 1 second, then clears the board like the success path and shows the game-over canvas;
    /// nothing is sent to the server.
    /// </summary>
    IEnumerator DelayGameLose()//游戏失败
    {
        yield return new WaitForSeconds(1f);
        buttoncontrol.DestroyButtonBig();
        if (source)
        {
            soundManager.Audio_Lose();
        }
        if (gametype == 1)
        {
            canvas_game_finddifferent.SetActive(false);
        }
        else if (gametype == 2)
        {
            canvas_game_findthing.SetActive(false);
            imageManager.DestoryThing(pointnub);
        }
        canvas_gameover.SetActive(true);
    }

    public void Next()//下一关
    {
        // GameStart applies the unlock check, so Next works only if the round just played raised
        // the best level to at least nowlv.
        GameStart(nowlv + 1);
    }

    public void Again()//重新开始
    {
        GameStart(nowlv);
    }

    public void BackLevel()//返回关卡选择
    {
        if (music)
        {
            soundManager.Audio_BGM();
        }
        canvas_gameover.SetActive(false);
        canvas_gamesuccess.SetActive(false);
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(true);
            httpManager.UpdateGuanKa(1);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(true);
            httpManager.UpdateGuanKa(2);
        }
    }

    public void ExitGame()//询问退出界面
    {
        canvas_isexit.SetActive(true);
    }

    /// <summary>
    /// Leaving mid-round stops the countdown and clears isover, so Update does not settle the
    /// abandoned round as a win or loss.
    /// </summary>
    public void Exit()//退出游戏
    {
        if (music)
        {
            soundManager.Audio_StopBGM();
            soundManager.Audio_BGM();
        }
        buttoncontrol.DestroyButtonBig();
        iscountdown = false;//停止本局倒计时
        isover = false;//退出后不再结算本局
        canvas_game_finddifferent.SetActive(false);
        canvas_game_findthing.SetActive(false);
        canvas_isexit.SetActive(false);
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(true);
            httpManager.UpdateGuanKa(1);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(true);
            httpManager.UpdateGuanKa(2);
            imageManager.DestoryThing(pointnub);
        }
    }

    public void NotExit()//不退出游戏
    {
        canvas_isexit.SetActive(false);
    }

    /// <summary>
    /// Shows the loading canvas for a fixed 5 seconds; unlike LoadImg it has no progress bar and no
    /// failure message.
    /// </summary>
    public void Loading()//游戏加载页面
    {
        canvas_loading.SetActive(true);
        StartCoroutine(DelayCloseLoading());
    }

    IEnumerator DelayCloseLoading()//延时加载
    {
        yield return new WaitForSeconds(5.0f);
        CloseLoading();
    }

    public void CloseLoading()//结束加载
    {
        canvas_loading.SetActive(false);
    }

    /// <summary>
    /// Login through the device id is allowed only while ison is set; otherwise the player is told
    /// to accept the agreement first.
    /// </summary>
    public void ToLogin()//去登录
    {
        if (ison)//协议问题
        {
            httpManager.LoginToAndroidid();
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能登录");
        }
    }

    public void LoginSuccess()//登录成功进游戏
    {
        canvas_login.SetActive(false);
        canvas_enter.SetActive(false);
        canvas_home.SetActive(true);
    }

    public void Quit()//退出登录
    {
        canvas_home.SetActive(false);
        canvas_setup.SetActive(false);
        canvas_enter.SetActive(true);
    }

    public void Login()//登录
    {
        httpManager.account = account_login.text;
        httpManager.password = password_login.text;
        httpManager.Login();
    }

    public void RegisterToLogin()//注册页面至登录
    {
        canvas_login.gameObject.SetActive(true);
        canvas_register.gameObject.SetActive(false);
    }

    public void LoginToRegister()//登录页面至注册
    {
        canvas_login.gameObject.SetActive(false);
        canvas_register.gameObject.SetActive(true);
    }

    /// <summary>
    /// Copies the credentials just registered back into the login fields, so the player can log in
    /// without typing them again.
    /// </summary>
    public void RegisterSuccess()//注册成功
    {
        account_login.text = httpManager.account;
        password_login.text = httpManager.password;
        canvas_register.gameObject.SetActive(false);
        canvas_login.gameObject.SetActive(true);
    }

    /// <summary>
    /// The account field is also used as the nickname and username sent to HttpManager.
    /// </summary>
    public void Register()//注册
    {
        httpManager.thenickname = account_register.text;
        httpManager.username = account_register.text;
        httpManager.account = account_register.text;
        httpManager.password = password_register.text;
        httpManager.passwordagain = passwordagain_register.text;
        httpManager.email = email_register.text;
        httpManager.Register();
    }

    public void ToWallet()//去个人钱包
    {
        canvas_mywallet.SetActive(true);
    }

    public void CloseWallet()//关闭个人钱包
    {
        canvas_mywallet.SetActive(false);
    }

    public void ToWithdrawal()//提现
    {
        canvas_withdrawal.SetActive(true);
    }

    public void CloseWithdrawal()//提现关闭
    {
        canvas_withdrawal.SetActive(false);
    }

    /// <summary>
    /// ToBubble, BubbleAD, CloseBubble, GetBubble and CloseGetBubble drive the bubble red-paper
    /// panels; BubbleAD sets rewardtype 1 before showing the rewarded ad.
    /// </summary>
    public void ToBubble()
    {
        canvas_bubblead.SetActive(true);
    }

    public void BubbleAD()
    {
        rewardtype = 1;
        UnitySingleton<YFAdvMgr>.Instance.ShowExpressRewardAd();
    }

    public void CloseBubble()
    {
        canvas_bubblead.SetActive(false);
    }

    public void GetBubble()//领气泡红包
    {
        canvas_bubblead.SetActive(false);
        canvas_getbubbleredpaper.SetActive(true);
    }

    public void CloseGetBubble()
    {
        canvas_getbubbleredpaper.SetActive(false);
        redPaperManager.CloseReward();
    }

    /// <summary>
    /// Setting gametype here decides which mode every later level, page and result call uses, until
    /// the other mode's level list is entered.
    /// </summary>
    public void ToLevelFindDifferent()//进入关卡选择 找不同
    {
        gametype = 1;
        canvas_home.SetActive(false);
        canvas_level_finddifferent.SetActive(true);
        httpManager.UpdateGuanKa(1);
    }

    public void ToLevelFindThing()//进入关卡选择 数字找物体
    {
        gametype = 2;
        canvas_home.SetActive(false);
        canvas_level_findthing.SetActive(true);
        httpManager.UpdateGuanKa(2);
    }

    /// <summary>
    /// Find-the-differences has 4 pages and find-the-thing 6; any gametype other than 1 uses the
    /// find-the-thing pager.
    /// </summary>
    public void PageUp()//页码上一页
    {
        if (gametype == 1)
        {
            if (different_page > 1)
            {
                different_page--;
                leveldifferentpage.text = string.Format("{0}/4", different_page);
                levelmanager.PageUp(different_page, 1);
            }
        }
        else
        {
            if (thing_page > 1)
            {
                thing_page--;
                levelthingpage.text = string.Format("{0}/6", thing_page);
                levelmanager.PageUp(thing_page, 2);
            }
        }
    }

    public void PageDown()//页码下一页
    {
        if (gametype == 1)
        {
            if (different_page < 4)
            {
                different_page++;
                leveldifferentpage.text = string.Format("{0}/4", different_page);
                levelmanager.PageDown(different_page, 1);
            }
        }
        else
        {
            if (thing_page < 6)
            {
                thing_page++;
                levelthingpage.text = string.Format("{0}/6", thing_page);
                levelmanager.PageDown(thing_page, 2);
            }
        }
    }

    public void BackHome()//返回游戏主页
    {
        canvas_home.SetActive(true);
        canvas_level_finddifferent.SetActive(false);
        canvas_level_findthing.SetActive(false);
        canvas_setup.SetActive(false);
    }

    public void Rank()//排行榜
    {
        canvas_rank.SetActive(true);
        httpManager.UpdateRank();
    }

    /// <summary>
    /// Fills one existing row per entry reported by HttpManager; within a row, child 1 is the
    /// avatar, 2 the nickname, 3 an element that is shown, and 4 the star count, so the list must
    /// have at least ranknub_different rows.
    /// </summary>
    public void UpdateRank_Different()//更新找不同排行
    {
        for (int i = 0; i < httpManager.ranknub_different; i++)
        {
            StartCoroutine(GetRankHead(httpManager.imgurl_rank_different[i], i, 1));//更新排行榜信息
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = httpManager.nickname_rank_different[i];
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(4).GetComponent<Text>().text = httpManager.staramount_rank_different[i].ToString();
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(true);
        }
        text_myrank_different.text = string.Format("当前排名：{0}", httpManager.currentrank_different);

    }

    public void UpdateRank_Thing()//更新数字找物体排行
    {
        for (int i = 0; i < httpManager.ranknub_thing; i++)
        {
            StartCoroutine(GetRankHead(httpManager.imgurl_rank_thing[i], i, 2));//更新排行榜信息
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = httpManager.nickname_rank_thing[i];
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(4).GetComponent<Text>().text = httpManager.staramount_rank_thing[i].ToString();
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(true);
        }
        text_myrank_thing.text = string.Format("当前排名：{0}", httpManager.currentrank_thing);
    }

    /// <summary>
    /// Downloads the avatar at url and puts it into row nub of the list picked by ranktype (1
    /// differences, 2 things); other ranktype values only dispose of the request.
    /// </summary>
    IEnumerator GetRankHead(string url, int nub, int ranktype)//更新排行榜列表中的头像
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)//排行榜头像
        {
            Debug.Log(www.text);
            switch (ranktype)
            {
                case 1:
                    canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).gameObject.SetActive(true);
                    canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).GetComponent<RawImage>().texture = www.texture;
                    break;
                case 2:
                    canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).gameObject.SetActive(true);
                    canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).GetComponent<RawImage>().texture = www.texture;
                    break;
                default:
                    break;
            }
            www.Dispose();
        }
    }

    public void CloseRank()//关闭排行榜
    {
        canvas_rank.SetActive(false);
    }

    public void Rank_different()//排行榜 找不同
    {
        canvas_rank_different.SetActive(true);
        canvas_rank_thing.SetActive(false);
        text_myrank_different.gameObject.SetActive(true);
        text_myrank_thing.gameObject.SetActive(false);
    }

    public void Rank_thing()//排行榜 数字找物体
    {
        canvas_rank_different.SetActive(false);
        canvas_rank_thing.SetActive(true);
        text_myrank_different.gameObject.SetActive(false);
        text_myrank_thing.gameObject.SetActive(true);
    }

    public void SetUp()//设置
    {
        canvas_setup.SetActive(true);
    }

    /// <summary>
    /// The first time the privacy panel is opened from settings, the checkbox state is cleared so
    /// the panel cannot close until it is ticked again.
    /// </summary>
    public void Privacy()//查看隐私条款
    {
        if (thisispone == 0)
        {
            cantonext = false;
        }
        canvas_setup.SetActive(false);
        canvas_privacy.SetActive(true);

    }

    public void UserAgreement()//查看用户协议
    {
        if (thisisuone == 0)
        {
            cantonext = false;
        }
        canvas_setup.SetActive(false);
        canvas_useragreement.SetActive(true);
    }

    /// <summary>
    /// Closing is refused until the checkbox is ticked; a successful close sets thisispone so later
    /// visits do not clear the checkbox again.
    /// </summary>
    public void ClosePrivacyClause()//关闭隐私条款
    {
        if (cantonext)
        {
            thisispone = 1;
            canvas_setup.gameObject.SetActive(true);
            canvas_privacy.gameObject.SetActive(false);
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能继续使用");
        }
    }

    public void CloseUserAgreement()//关闭用户协议
    {
        if (cantonext)
        {
            thisisuone = 1;
            canvas_setup.gameObject.SetActive(true);
            canvas_useragreement.gameObject.SetActive(false);
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能继续使用");
        }
    }

    public void ToPrivacyclause_open()
    {
        canvas_privacy_open.SetActive(true);
    }

    public void ToUserAgreement_open()
    {
        canvas_useragreement_open.SetActive(true);
    }

    public void AboutUs()//关于我们
    {
        canvas_setup.SetActive(false);
        canvas_aboutus.SetActive(true);
    }

    public void BackSetUp()//返回设置界面
    {
        canvas_privacy.SetActive(false);
        canvas_useragreement.SetActive(false);
        canvas_aboutus.SetActive(false);
        canvas_setup.SetActive(true);
    }

    /// <summary>
    /// Toggles the background music and greys its button while off; the music flag also decides
    /// whether music restarts when returning to levels or starting a round.
    /// </summary>
    public void BGM()//是否启用背景音乐
    {
        if (music)
        {
            music = false;
            soundManager.Audio_StopBGM();
            button_BGM.GetComponent<Image>().color = Color.grey;
        }
        else
        {
            music = true;
            soundManager.Audio_BGM();
            button_BGM.GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Only toggles the source flag and button colour; each sound-effect call checks the flag
    /// itself.
    /// </summary>
    public void Source()//是否启用声音
    {
        if (source)
        {
            source = false;
            button_Source.GetComponent<Image>().color = Color.grey;
        }
        else
        {
            source = true;
            button_Source.GetComponent<Image>().color = Color.white;
        }
    }

    public void FCM_Open(string title, string content)//游戏局内防沉迷
    {
        Debug.Log("显示防沉迷");
        canvas_fcm.gameObject.SetActive(true);
        canvas_fcm.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = title;
        canvas_fcm.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = content;
    }

    public void FCM_ToOpen()//少儿取消防沉迷
    {
        Debug.Log("再次显示防沉迷");
        canvas_fcm.gameObject.SetActive(true);
    }

    /// <summary>
    /// Under-age players with logintype 0 quit the application here, while adults and under-age
    /// players with logintype 1 just close the panel; any other combination leaves it open.
    /// </summary>
    public void FCM_Close()//知道了关闭防沉迷
    {
        if (httpManager.underagetype == 0)//非少儿游戏
        {
            canvas_fcm.gameObject.SetActive(false);
        }
        else if (httpManager.underagetype == 1 && httpManager.logintype == 1)//少儿游戏 未登录
        {
            canvas_fcm.gameObject.SetActive(false);
        }
        else if (httpManager.underagetype == 1 && httpManager.logintype == 0)//少儿游戏 登录
        {
            Application.Quit();
        }
    }

    public void AgreeToggle(bool isagree)//同意协议勾选框
    {
        cantonext = isagree;
    }

    /// <summary>
    /// On first run, accepting the privacy prompt opens the user agreement prompt, clears the
    /// checkbox so it must be ticked again, and saves istheone as 1; after that, accepting closes
    /// both prompts.
    /// </summary>
    public void Iknow()//知道了
    {
        if (cantonext)
        {
            if (istheone == 0)//第一次使用
            {
                canvas_privacy_open.SetActive(false);
                canvas_useragreement_open.SetActive(true);
                cantonext = false;
                istheone = 1;
                PlayerPrefs.SetInt("istheone", istheone);
            }
            else
            {
                canvas_privacy_open.SetActive(false);
                canvas_useragreement_open.SetActive(false);
            }
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议才可继续使用");
        }
    }

    /// <summary>
    /// Shows the message for 1 second; Update counts tipsshowtime down and hides the box.
    /// </summary>
    public void TipsBox(string tips)//提示框
    {
        isshowtips = true;
        tipsshowtime = 1;
        tipsbox.SetActive(true);
        tipsbox.transform.GetChild(1).GetComponent<Text>().text = tips;
    }

    public void UpdateUserBasic()//更新用户头像昵称
    {
        nickname.text = httpManager.nickname;
        StartCoroutine(GetHead(httpManager.headimgurl));
    }

    IEnumerator GetHead(string url)//更改头像
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            string content = www.text;
            Debug.Log("用户头像" + content);
            head.gameObject.SetActive(true);
            head.texture = www.texture;
            www.Dispose();
        }
    }

    public void LoadImg()//弹出加载界面
    {
        Debug.Log("加载资源");
        isload = true;
        canvas_load.SetActive(true);
    }

    /// <summary>
    /// Stops the load timeout in Update, resets it to 5 seconds, shows a full bar, then after 0.3
    /// seconds starts the round and swaps the level canvas for the game canvas of the current mode.
    /// </summary>
    public void CloseLoadImg(int lv)//关闭加载界面
    {
        Debug.Log("加载资源成功");
        slider_load.fillAmount = 1;
        isload = false;
        loadtime = 5;
        StartCoroutine(CloseLoad(lv));
    }

    IEnumerator CloseLoad(int lv)
    {
        yield return new WaitForSeconds(0.3f);
        canvas_load.SetActive(false);
        ImgLoadSuccess(lv);
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(false);
            canvas_game_finddifferent.SetActive(true);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(false);
            canvas_game_findthing.SetActive(true);
        }

    }

    /// <summary>
    /// Resets the round: score 0, 120 seconds, isover and the countdown on, prop counts shown from
    /// HttpManager and found flags cleared; the game music replaces the menu music when music is
    /// on.
    /// </summary>
    public void ImgLoadSuccess(int lv)//图片加载成功
    {
        isover = true;
        score = 0;
        scoretext.text = string.Format("已找出" + score.ToString() + "/" + pointnub.ToString());
        iscountdown = true;
        countdowntext.gameObject.SetActive(true);
        gametime = 120;
        prop_tipsnub = 2;
        prop_addtimenub = 2;
        UpdateProp();
        UpdateButtonStatue();
        if (music)
        {
            soundManager.Audio_StopBGM();
            soundManager.Audio_BGMGame();
        }
    }

    /// <summary>
    /// Restarts the clock at 120 seconds without touching the score or isover.
    /// </summary>
    public void OpenCountDown()//游戏开始倒计时
    {
        iscountdown = true;
        countdowntext.gameObject.SetActive(true);
        gametime = 120;
    }
}
