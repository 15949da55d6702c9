// The host's part: the game's scene, which the Unity editor holds, built in code with blank art.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV;
using YFAPI.ADV.ChangShangJia;
using YFAPI.ADV.YouLiangHui;
using YFAPI.ADV.Sigmob;

/// <summary>
/// Creates in code every object the game's components reach through fields, tags or names, and sets
/// the component fields that reference them directly.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A named blank texture of the given size, wholly covered by a sprite with a centred pivot;
    /// the background uses 1080 by 1920.
    /// </summary>
    static Sprite Blank(string name, int width = 100, int height = 100)
    {
        return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Every UI object gets a RectTransform; a null parent leaves it as a scene root, and its
    /// activity is set after parenting.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Ui(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Ui<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Builds one ad type's shares and totals them into sum: Splash with ChangShangJia 3 and
    /// YouLiangHui 2 gets a sum of 5.
    /// </summary>
    static AdvRate Rate(AdvType type, params (AdvManufacturer, int)[] shares)
    {
        AdvRate rate = new AdvRate { advType = type, advItems = new AdvItem[shares.Length] };
        for (int i = 0; i < shares.Length; i++)
        {
            rate.advItems[i] = new AdvItem { advManufacturer = shares[i].Item1, playCount = shares[i].Item2 };
            rate.sum += shares[i].Item2;
        }
        return rate;
    }

    /// <summary>Builds the scene; serverUrl is the scene's setting for HttpManager.theURL and ADHTTP's URL.</summary>
    public static void Build(string serverUrl)
    {
        // All managers share this one object, and its GameManager tag is how RedPaperManager.Start
        // finds HttpManager.
        GameObject managers = new GameObject("GameManager") { tag = "GameManager" };
        GameManager gm = managers.AddComponent<GameManager>();
        ButtonControl bc = managers.AddComponent<ButtonControl>();
        LevelManager lm = managers.AddComponent<LevelManager>();
        SoundManager sm = managers.AddComponent<SoundManager>();
        HttpManager http = managers.AddComponent<HttpManager>();
        ImageManager im = managers.AddComponent<ImageManager>();
        RedPaperManager rp = managers.AddComponent<RedPaperManager>();
        GuideManager guide = managers.AddComponent<GuideManager>();
        http.theURL = serverUrl;

        sm.audio_bgm = new GameObject("Music").AddComponent<AudioSource>();
        sm.audio_effect = new GameObject("Sound").AddComponent<AudioSource>();
        sm.audio_bgm.transform.parent = managers.transform;
        sm.audio_effect.transform.parent = managers.transform;
        // Every public AudioClip field of SoundManager gets a one-second mono clip at 44100 Hz.
        // Substring(5) drops the clip_ prefix, so clip_find becomes a clip named find; every such
        // field shown in SoundManager begins with clip_, and a shorter name would make Substring
        // throw.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sm, AudioClip.Create(f.Name.Substring(5), 44100, 1, 44100, false));
            }
        }

        // Host's click command finds this object by name and sends the button method to it.
        new GameObject("ButtonManager").AddComponent<ButtonManager>();

        GameObject adv = new GameObject("YFAdvMgr");
        YFAdvMgr mgr = adv.AddComponent<YFAdvMgr>();
        // The logo starts hidden, as a scene root.
        mgr.AwakeLogo = Ui<Image>("AwakeLogo", null, false).gameObject;
        // Splash totals 5 and Banner 2; the reward video and interstitial rows give each of the
        // five networks 1, totalling 5.
        mgr.advRates.Add(Rate(AdvType.Splash, (AdvManufacturer.ChangShangJia, 3), (AdvManufacturer.YouLiangHui, 2)));
        mgr.advRates.Add(Rate(AdvType.RewardVideo, (AdvManufacturer.ChangShangJia, 1), (AdvManufacturer.YouLiangHui, 1), (AdvManufacturer.Sigmob, 1), (AdvManufacturer.BaiDu, 1), (AdvManufacturer.KuaiShou, 1)));
        mgr.advRates.Add(Rate(AdvType.Intersititial, (AdvManufacturer.ChangShangJia, 1), (AdvManufacturer.YouLiangHui, 1), (AdvManufacturer.Sigmob, 1), (AdvManufacturer.BaiDu, 1), (AdvManufacturer.KuaiShou, 1)));
        mgr.advRates.Add(Rate(AdvType.Banner, (AdvManufacturer.ChangShangJia, 1), (AdvManufacturer.YouLiangHui, 1)));
        adv.AddComponent<YFAPI.ADV.ChangShangJia.Example>();
        adv.AddComponent<UnionExample>();
        adv.AddComponent<SplashExample>();
        adv.AddComponent<RewardVideo>();
        adv.AddComponent<BannerExample>();
        adv.AddComponent<Intersititial>();
        adv.AddComponent<SigmobAdMgr>();
        // ADHTTP reports to the same server URL as HttpManager.
        adv.AddComponent<ADHTTP>().theURL = serverUrl;

        // CameraController's Awake reads this camera's orthographic size.
        new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
        GameObject background = new GameObject("Background", typeof(SpriteRenderer));
        background.GetComponent<SpriteRenderer>().sprite = Blank("background", 1080, 1920);
        background.AddComponent<BGController>().bg = background.GetComponent<SpriteRenderer>();

        // 每个canvas_*字段一个画布
        foreach (FieldInfo f in typeof(GameManager).GetFields())
        {
            // Each canvas is a scene root named after its field, so Host.Find can reach it by that
            // name; only canvas_fcm and canvas_aboutus start hidden.
            if (f.Name.StartsWith("canvas_"))
            {
                f.SetValue(gm, Ui(f.Name, null, f.Name != "canvas_fcm" && f.Name != "canvas_aboutus"));
            }
        }
        // Each listed page gets a title label with the seven-character canvas_ prefix cut off, so
        // canvas_enter is titled enter. Each name must be a GameManager field, or GetField gives
        // null and the next call throws.
        foreach (string page in new[] { "canvas_enter", "canvas_useragreement", "canvas_privacy", "canvas_aboutus", "canvas_privacy_open", "canvas_useragreement_open", "canvas_loading", "canvas_gameover", "canvas_isexit", "canvas_bubblead" })
        {
            Label("title", (GameObject)typeof(GameManager).GetField(page).GetValue(gm), page.Substring(7));
        }

        // The avatar starts hidden on the home canvas.
        gm.head = Ui<RawImage>("head", gm.canvas_home, false);
        gm.nickname = Label("nickname", gm.canvas_home);
        gm.account_login = Ui<InputField>("account_login", gm.canvas_login);
        gm.password_login = Ui<InputField>("password_login", gm.canvas_login);
        gm.account_register = Ui<InputField>("account_register", gm.canvas_register);
        gm.password_register = Ui<InputField>("password_register", gm.canvas_register);
        gm.passwordagain_register = Ui<InputField>("passwordagain_register", gm.canvas_register);
        gm.email_register = Ui<InputField>("email_register", gm.canvas_register);

        // 关卡选择：每页25个按钮，子物体0-5星星 6关卡号 7锁
        lm.button_differentlevel_all = Ui("button_differentlevel_all", gm.canvas_level_finddifferent);
        lm.button_thing_all = Ui("button_thing_all", gm.canvas_level_findthing);
        // Both level grids, find-difference and find-thing, get 25 buttons. Host's level command
        // reads child 6, so the order in which the children are added here must hold.
        foreach (GameObject all in new[] { lm.button_differentlevel_all, lm.button_thing_all })
        {
            for (int i = 0; i < 25; i++)
            {
                GameObject button = Ui("level", all);
                for (int j = 0; j < 6; j++)
                {
                    // Stars start hidden and the lock starts shown, and the labels run from 1 to
                    // 25 on both grids.
                    Ui<Image>("star" + j, button, false);
                }
                Label("lv", button, (i + 1).ToString());
                Ui<Image>("lock", button);
                button.AddComponent<Buton_LevelEvent>();
            }
        }
        // The page counters start at 1/4 and 1/6.
        gm.leveldifferentpage = Label("leveldifferentpage", gm.canvas_level_finddifferent, "1/4");
        gm.levelthingpage = Label("levelthingpage", gm.canvas_level_findthing, "1/6");

        // 游戏界面
        gm.differentimage1 = im.differentimage1 = Ui<RawImage>("differentimage1", gm.canvas_game_finddifferent);
        gm.differentimage2 = im.differentimage2 = Ui<RawImage>("differentimage2", gm.canvas_game_finddifferent);
        gm.findthingimage = im.findthingimage = Ui<RawImage>("findthingimage", gm.canvas_game_findthing);
        foreach (RawImage picture in new[] { gm.differentimage1, gm.differentimage2, gm.findthingimage })
        {
            // Host's miss command clicks these ButtonOther components.
            picture.gameObject.AddComponent<ButtonOther>();
        }
        // Positions 1 and 4 sit under the first difference picture, 2 and 5 under the second, and
        // 3 and 6 under the find-thing picture.
        bc.position1 = Ui("position1", gm.differentimage1.gameObject);
        bc.position4 = Ui("position4", gm.differentimage1.gameObject);
        bc.position2 = Ui("position2", gm.differentimage2.gameObject);
        bc.position5 = Ui("position5", gm.differentimage2.gameObject);
        bc.position3 = Ui("position3", gm.findthingimage.gameObject);
        bc.position6 = Ui("position6", gm.findthingimage.gameObject);
        gm.thingparent = im.thingparent = Ui("thingparent", gm.canvas_game_findthing);
        // The HUD is its own root canvas, not one of GameManager's canvas_ fields.
        GameObject hud = Ui("canvas_hud", null);
        gm.countdowntext = Label("countdowntext", hud);
        gm.scoretext = Label("scoretext", hud);
        gm.downtime = Label("downtime", hud);
        gm.prop_tipstext = Label("prop_tipstext", hud);
        gm.prop_addtimetext = Label("prop_addtimetext", hud);

        // 指引：子物体1下4页，子物体2关闭按钮
        GameObject[] guides = new GameObject[2];
        GameObject[] closes = new GameObject[2];
        for (int g = 0; g < 2; g++)
        {
            // Each guide's children are added in the order background, pages, closebutton; only
            // the first page label starts shown, and the close button starts hidden.
            guides[g] = Ui(g == 0 ? "guide_different" : "guide_thing", g == 0 ? gm.canvas_game_finddifferent : gm.canvas_game_findthing);
            Ui<Image>("background", guides[g]);
            GameObject pages = Ui("pages", guides[g]);
            for (int p = 1; p <= 4; p++)
            {
                Label("page" + p, pages, "第" + p + "页", p == 1);
            }
            closes[g] = Ui<Image>("closebutton", guides[g], false).gameObject;
        }
        guide.guide_different = guides[0];
        guide.guide_thing = guides[1];
        guide.closebutton_different = closes[0];
        guide.closebutton_thing = closes[1];

        // 预制体（不在场景中）
        GameObject cell = Ui("button", null);
        cell.tag = "Button";
        // The cell's child 0 is its nub label, which Host's tap command matches against.
        Label("nub", cell);
        cell.AddComponent<ButtonEvent>();
        GameObject center = Ui("buttoncenter", null);
        center.tag = "ButtonCenter";
        // The centre's children are right, tips and the nub label, which starts at 0.
        Ui<Image>("right", center);
        Ui<Image>("tips", center);
        Label("nub", center, "0");
        center.AddComponent<ButtonDifferent>();
        GameObject thing = Ui<RawImage>("thing", null).gameObject;
        thing.tag = "Thing";
        Ui<Image>("right", thing, false);
        foreach (GameObject prefab in new[] { cell, center, thing })
        {
            // Each prefab root built above goes to Player.MakePrefab before the fields below
            // reference it.
            Player.MakePrefab(prefab);
        }
        bc.buttonprefab = cell;
        bc.buttoncenterprefab = center;
        gm.thingprefab = im.thingprefab = thing;

        // The success panel holds a background, a title, a star background, then three hidden
        // stars.
        gm.gameoverscore = Ui("gameoverscore", gm.canvas_gamesuccess);
        Ui<Image>("background", gm.gameoverscore);
        Label("title", gm.gameoverscore, "闯关成功");
        Ui<Image>("starbackground", gm.gameoverscore);
        for (int i = 0; i < 3; i++)
        {
            Ui<Image>("star" + i, gm.gameoverscore, false);
        }

        // The tips box is a hidden root, not placed under any canvas.
        gm.tipsbox = Ui("tipsbox", null, false);
        Ui<Image>("background", gm.tipsbox);
        Label("tips", gm.tipsbox);

        Ui<Image>("background", gm.canvas_fcm);
        GameObject fcm = Ui("notice", gm.canvas_fcm);
        Label("title", fcm);
        Label("content", fcm);

        gm.button_BGM = Ui<Image>("button_BGM", gm.canvas_setup).gameObject;
        gm.button_Source = Ui<Image>("button_Source", gm.canvas_setup).gameObject;

        // 排行榜：两个分页，每页10行，行内 0名次 1头像 2昵称 3标记 4星数
        gm.canvas_rank_different.transform.parent = gm.canvas_rank.transform;
        gm.canvas_rank_thing.transform.parent = gm.canvas_rank.transform;
        gm.canvas_rank_thing.SetActive(false);
        foreach (GameObject board in new[] { gm.canvas_rank_different, gm.canvas_rank_thing })
        {
            GameObject list = Ui("list", Ui("scroll", board));
            for (int i = 0; i < 10; i++)
            {
                GameObject row = Ui("row" + (i + 1), list);
                // Rows hold rank numbers 1 to 10, and their avatar and mark start hidden.
                Label("rank", row, (i + 1).ToString());
                Ui<RawImage>("head", row, false);
                Label("nickname", row);
                Ui<Image>("mark", row, false);
                Label("star", row);
            }
        }
        gm.text_myrank_different = Label("text_myrank_different", gm.canvas_rank);
        // Starts hidden, matching the hidden find-thing board.
        gm.text_myrank_thing = Label("text_myrank_thing", gm.canvas_rank, "", false);

        gm.slider_load = Ui<Image>("slider_load", gm.canvas_load);
        // The loading bar starts empty.
        gm.slider_load.fillAmount = 0;
        FrameAnimtion3D loading = Ui<FrameAnimtion3D>("loading", gm.canvas_load);
        // Four blank frames, loading1 to loading4, are given to the loading animation.
        loading.animSprite = new[] { Blank("loading1"), Blank("loading2"), Blank("loading3"), Blank("loading4") };
        loading.gameObject.AddComponent<LoadingImg>();

        // 钱包、提现与红包
        rp.text_price = Label("text_price", gm.canvas_mywallet);
        rp.text_redtips = Label("text_redtips", gm.canvas_mywallet);
        // record has 10 entries from RedPaperManager's initializer. Each hidden row holds addtime,
        // result and price in the child order UpdateRecord reads.
        for (int i = 0; i < rp.record.Length; i++)
        {
            rp.record[i] = Ui("record" + (i + 1), gm.canvas_mywallet, false);
            Label("addtime", rp.record[i]);
            Label("result", rp.record[i]);
            Label("price", rp.record[i]);
        }
        string[] prices = { "0.3", "0.5", "1", "10", "30", "50", "100", "200", "500" };
        // Nine buttons named M plus the amount, in the index order ChoosePrice uses, from 0.3 at 0
        // up to 500 at 8. Child 0 is the hidden selected mark that ChoosePrice turns on.
        for (int i = 0; i < prices.Length; i++)
        {
            rp.button_price[i] = Ui<Image>("M" + prices[i], gm.canvas_withdrawal).gameObject;
            Ui<Image>("selected", rp.button_price[i], false);
            Label("price", rp.button_price[i], prices[i] + "元");
        }
        // Only the first three amounts, 0.3, 0.5 and 1, get a remaining-count label, matching
        // text_tixiannub's three slots.
        for (int i = 0; i < 3; i++)
        {
            rp.text_tixiannub[i] = Label("text_tixiannub" + prices[i], gm.canvas_withdrawal);
        }
        rp.text_getredpaper = Label("text_getredpaper", gm.canvas_getbubbleredpaper);
    }
}
