/*
 * Checks single game rules on top of Game, using small helpers that read the log and the scene.
 * Toast returns the last toast printed during one batch of commands, and Count counts occurrences
 * in the log. The child helpers read positions, labels, locks, found markers and the star row by
 * child index. The tests cover input checks, level caps, star thresholds, tap grouping, time
 * limits, grid placement, paging, notices, agreement locks, withdrawals, request signing, splash
 * rotation, picture caching and frame animation.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    static string Toast(Game game, params string[] lines)
    {
        // Only log text written after this point is searched, so earlier toasts don't leak in. The
        // 8-character "[toast] " prefix is cut off, and null means no toast was printed.
        int from = game.Log.Length;
        game.Do(lines);
        return game.Log.Substring(from).Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.StartsWith("[toast] "))?.Substring(8);
    }

    /// <summary>
    /// Splitting gives one more piece than there are matches, e.g. "a[x]b[x]" splits into three
    /// pieces, which counts as 2.
    /// </summary>
    static int Count(string log, string text) => log.Split(text).Length - 1;

    static Transform Child(string parent, int i) => Game.Find(parent).transform.GetChild(i);

    static Vector2 At(string parent, int i) => Child(parent, i).GetComponent<RectTransform>().anchoredPosition;

    /// <summary>
    /// Child 6 of a level button is its number label, and child 7 (read by Locked) is its lock.
    /// </summary>
    static string Label(string all, int i) => Child(all, i).GetChild(6).GetComponent<Text>().text;

    static bool Locked(int i) => Child("button_differentlevel_all", i).GetChild(7).gameObject.activeSelf;

    /// <summary>
    /// Reads child 0 of the first five markers under the parent, one flag per answer group.
    /// </summary>
    static bool[] Found(string markers) => Enumerable.Range(0, 5).Select(i => Child(markers, i).GetChild(0).gameObject.activeSelf).ToArray();

    /// <summary>
    /// Shows children 3 to 5 of gameoverscore as * when active and - when hidden, e.g. "**-" for
    /// two stars.
    /// </summary>
    static string Stars() => string.Concat(Enumerable.Range(3, 3).Select(i => Child("gameoverscore", i).gameObject.activeSelf ? '*' : '-'));

    [Fact]
    public void LoginAndRegisterChecks()
    {
        using Game game = new Game();
        // Login checks run in order: empty phone, format, then empty password. Register checks
        // empty phone, length, empty password, password length of at least 8, confirmation, match,
        // then email. None of these create an account.
        Assert.Equal("手机号不能为空", Toast(game, "click Login"));
        Assert.Equal("您输入的手机号格式不正确", Toast(game, "type account_login 1380013800", "click Login"));
        Assert.Equal("密码不能为空", Toast(game, "type account_login 13800138000", "click Login"));
        Assert.Equal("手机号不能为空", Toast(game, "click Register"));
        Assert.Equal("请输入11位手机号", Toast(game, "type account_register 138001380001", "click Register"));
        Assert.Equal("密码不能为空", Toast(game, "type account_register 13800138000", "click Register"));
        Assert.Equal("密码需要大于等于8位", Toast(game, "type password_register 1234567", "click Register"));
        Assert.Equal("确认密码不能为空", Toast(game, "type password_register 12345678", "click Register"));
        Assert.Equal("两次密码不一致", Toast(game, "type passwordagain_register 12345679", "click Register"));
        Assert.Equal("邮箱不能为空", Toast(game, "type passwordagain_register 12345678", "click Register"));
        Assert.Empty(game.server.Users);
        // A fully valid form registers and logs in without any toast.
        Assert.Null(Toast(game, "type email_register a@b.cn", "click Register", "wait 1"));
        Assert.Equal("13800138000", game.user.Phone);
        Assert.True(Game.Shown("canvas_home"));
        // Registering the same phone again is refused by the server, and so is a wrong password at
        // login.
        Assert.Equal("该手机号已注册", Toast(game, "click Register", "wait 1"));
        Assert.Equal("密码错误", Toast(game, "type password_login 12345679", "click Login", "wait 1"));
    }

    [Fact]
    public void LevelUnlockAndCap()
    {
        using Game game = Game.LoggedIn();
        GameManager gm = Game.Manager<GameManager>();
        game.Do("click ToLevelFindThing", "wait 1");
        // Find-objects caps at 150: with the best level at 149, level 151 is refused as not
        // unlocked, and at 150 it gets the highest-level toast.
        gm.findthingbestlv = 149;
        game.Do("send GameManager GameStart 151");
        gm.findthingbestlv = 150;
        game.Do("send GameManager GameStart 151", "click BackHome", "click ToLevelFindDifferent", "wait 1", "level 2");
        // Find-differences caps at 100 the same way. Counting level 2 from the list, that makes
        // two of each toast, and no load page opens.
        gm.finddifferentbestlv = 100;
        game.Do("send GameManager GameStart 101");
        Assert.Equal((2, 2), (Count(game.Log, "[toast] 关卡尚未解锁"), Count(game.Log, "[toast] 已达到当前最高关卡")));
        Assert.False(Game.Shown("canvas_load"));
        // Level 1 opens even when the best level is 0.
        gm.finddifferentbestlv = 0;
        game.Do("level 1");
        Assert.True(Game.Shown("canvas_load"));
    }

    [Fact]
    public void StarsFollowTheMissingCount()
    {
        using Game game = Game.LoggedIn();
        int[] stars = game.user.Stars[2];
        // level 1: the groups start at cells 0, 6, 12, 21, 25
        game.Do("click ToLevelFindDifferent", "wait 1", "level 1", "wait 1", "tap 0", "tap 6", "wait 130");
        // Two found when the clock runs out is a loss with 0 stars. Three, four and five found
        // give one, two and three stars, both in the result row and on the server.
        Assert.Equal((true, false, 0), (Game.Shown("canvas_gameover"), Game.Shown("canvas_gamesuccess"), stars[0]));
        game.Do("click Again", "wait 1", "tap 0", "tap 6", "tap 12", "wait 130");
        Assert.Equal((true, "*--", 1), (Game.Shown("canvas_gamesuccess"), Stars(), stars[0]));
        game.Do("click Again", "wait 1", "tap 0", "tap 6", "tap 12", "tap 21", "wait 130");
        Assert.Equal(("**-", 2), (Stars(), stars[0]));
        game.Do("click Again", "wait 1", "tap 0", "tap 6", "tap 12", "tap 21", "tap 25", "wait 2");
        Assert.Equal(("***", 3), (Stars(), stars[0]));
    }

    [Fact]
    public void TapFindsItsGroupOnce()
    {
        using Game game = Game.LoggedIn();
        GameManager gm = Game.Manager<GameManager>();
        // Cell 6 starts group 1, so only that group's marker lights.
        game.Do("click ToLevelFindDifferent", "wait 1", "level 1", "wait 1", "tap 6");
        Assert.Equal("已找出1/5", Game.Text("scoretext"));
        Assert.Equal(new[] { false, true, false, false, false }, Found("position4"));
        // Cells 5, 20 and 33 fall into groups 0, 2 and 4 (which start at 0, 12 and 25), leaving
        // group 3 unfound.
        game.Do("tap 5", "tap 20", "tap 33");
        Assert.Equal("已找出4/5", Game.Text("scoretext"));
        Assert.Equal(new[] { true, true, true, false, true }, Found("position5"));
        int time = gm.gametime;
        // Cells 11 and 0 hit groups that are already found: no score and no penalty, with the
        // range allowing for one clock tick.
        game.Do("tap 11", "tap 0");
        Assert.Equal("已找出4/5", Game.Text("scoretext"));
        Assert.InRange(gm.gametime, time - 1, time);
    }

    [Fact]
    public void MissAndAddTimeLimits()
    {
        using Game game = Game.LoggedIn();
        GameManager gm = Game.Manager<GameManager>();
        game.Do("click ToLevelFindDifferent", "wait 1", "level 1", "wait 1", "tap 0", "tap 6");
        int time = gm.gametime;
        // Two AddTime taps add 40 seconds and use up both time props; the range allows for one
        // tick.
        game.Do("click AddTime", "click AddTime");
        Assert.InRange(gm.gametime, time + 39, time + 40);
        Assert.Equal(("+20s", "0", 0), (Game.Text("downtime"), Game.Text("prop_addtimetext"), game.user.Times));
        time = gm.gametime;
        // none left: the reward video grants 1
        game.Do("click AddTime", "wait 0.1");
        // The clock is unchanged when the video grants the prop.
        Assert.InRange(gm.gametime, time - 1, time);
        Assert.Equal(("1", 1), (Game.Text("prop_addtimetext"), game.user.Times));
        game.Do("tap 12");
        time = gm.gametime;
        // With three groups found, AddTime neither adds time nor spends the granted prop.
        game.Do("click AddTime");
        Assert.InRange(gm.gametime, time - 1, time);
        Assert.Equal(1, game.user.Times);
        game.Do("tap 21");
        time = gm.gametime;
        // With four groups found a miss costs 20 seconds; once all five are found it costs
        // nothing.
        game.Do("miss");
        Assert.InRange(gm.gametime, time - 21, time - 20);
        Assert.Equal("-20s", Game.Text("downtime"));
        game.Do("tap 25");
        time = gm.gametime;
        game.Do("miss");
        Assert.Equal(time, gm.gametime);
    }

    [Fact]
    public void CellsAndMarkersOnTheGrid()
    {
        using Game game = Game.LoggedIn();
        game.Do("click ToLevelFindDifferent", "wait 1", "level 1", "wait 1");
        // a1: cell 0 is 82, cell 33 is 298, group 0 spans 82..116, group 2 spans 399..465
        Assert.Equal(new Vector2(555, -75), At("position1", 0));
        Assert.Equal(new Vector2(315, -285), At("position2", 33));
        Assert.Equal(new Vector2(585, -90), At("position4", 0));
        Assert.Equal(new Vector2(495, -405), At("position5", 2));
        // Positions are the children's anchoredPosition values; the find-objects level uses
        // position3 and position6 instead.
        game.Do("click ExitGame", "click Exit", "click BackHome", "click ToLevelFindThing", "wait 1", "level 1", "wait 1");
        // b1: cell 0 is 1011, group 0 spans 1011..1112
        Assert.Equal(new Vector2(345, -315), At("position3", 0));
        Assert.Equal(new Vector2(360, -330), At("position6", 0));
    }

    [Fact]
    public void LevelPagesAndTheNextLevelUnlocked()
    {
        Server s = new Server();
        using (Game first = new Game(server: s))
        {
            first.Do("click ToLogin", "wait 1");
        }
        // The first launch created the account. Levels 1 to 30 get three stars directly on the
        // server before relaunching on the same device.
        Array.Fill(s.Users[0].Stars[2], 3, 0, 30);
        using Game game = new Game(server: s, newDevice: false);
        // PageUp on the first page stays at 1/4.
        game.Do("click ToLogin", "wait 1", "click ToLevelFindDifferent", "wait 1", "click PageUp");
        Assert.Equal("1/4", Game.Text("leveldifferentpage"));
        game.Do("click PageDown");
        // At 25 levels a page, page 2 runs from 26 to 50. Level 30 (index 4) and the next level,
        // 31, are open, and 32 is locked.
        Assert.Equal(("2/4", "26", "50"), (Game.Text("leveldifferentpage"), Label("button_differentlevel_all", 0), Label("button_differentlevel_all", 24)));
        Assert.Equal((false, false, true), (Locked(4), Locked(5), Locked(6)));
        // PageDown stops at the last page, 4/4, which starts at 76.
        game.Do("click PageDown", "click PageDown", "click PageDown");
        Assert.Equal(("4/4", "76"), (Game.Text("leveldifferentpage"), Label("button_differentlevel_all", 0)));
        game.Do("click PageUp");
        Assert.Equal(("3/4", "51"), (Game.Text("leveldifferentpage"), Label("button_differentlevel_all", 0)));
        game.Do("click BackHome", "click ToLevelFindThing", "wait 1");
        // The extra PageDowns stop at 6/6, whose last button is level 150.
        game.Do(Enumerable.Repeat("click PageDown", 6).ToArray());
        Assert.Equal(("6/6", "150"), (Game.Text("levelthingpage"), Label("button_thing_all", 24)));
        s.Stop();
    }

    [Fact]
    public void NoticeClosesOrQuits()
    {
        using Game game = new Game();
        // With fields 0,…,0 or 1,…,1, closing the notice only hides it; with 1,…,0, closing quits.
        game.Do("send GameManager StopLogin 0,start,end,0");
        Assert.True(Game.Shown("canvas_fcm"));
        game.Do("click FCM_Close");
        Assert.False(Game.Shown("canvas_fcm"));
        game.Do("send GameManager StopLogin 1,start,end,1", "click FCM_Close");
        Assert.False(Game.Shown("canvas_fcm"));
        Assert.DoesNotContain("[quit]", game.Log);
        game.Do("send GameManager StopLogin 1,start,end,0", "click FCM_Close");
        Assert.Contains("[quit]", game.Log);
    }

    [Fact]
    public void PrivacyPagesLockUntilAccepted()
    {
        using Game game = new Game();
        // Before accepting, closing the privacy page only toasts. Each page needs its toggle once,
        // after which both close freely, giving two toasts in all.
        game.Do("click SetUp", "click Privacy", "click ClosePrivacyClause");
        Assert.True(Game.Shown("canvas_privacy"));
        game.Do("send GameManager AgreeToggle true", "click ClosePrivacyClause", "click UserAgreement", "click CloseUserAgreement");
        Assert.Equal((false, true), (Game.Shown("canvas_privacy"), Game.Shown("canvas_useragreement")));
        game.Do("send GameManager AgreeToggle true", "click CloseUserAgreement");
        Assert.Equal((false, true), (Game.Shown("canvas_useragreement"), Game.Shown("canvas_setup")));
        game.Do("click Privacy", "click ClosePrivacyClause", "click UserAgreement", "click CloseUserAgreement");
        Assert.Equal((false, false), (Game.Shown("canvas_privacy"), Game.Shown("canvas_useragreement")));
        Assert.Equal(2, Count(game.Log, "[toast] 同意协议后才能继续使用"));
    }

    [Fact]
    public void WithdrawalChecks()
    {
        using Game game = Game.LoggedIn();
        game.Do("click ToWallet", "click ToWithdrawal");
        // Two withdrawals are refused before anything changes: one with no tier chosen, then 0.3
        // on a zero balance.
        Assert.Equal("请选择提现金额", Toast(game, "click Withdrawal", "wait 0.1"));
        Assert.Equal("余额不足", Toast(game, "click M3", "click Withdrawal", "wait 0.1"));
        game.user.Balance = 20;
        // 20 − 0.3 = 19.7. The 0.3 tier's single use is gone while 0.5 still has one, and the 10
        // tier then brings the balance to 9.7.
        Assert.Equal("提现成功", Toast(game, "click Withdrawal", "wait 0.1"));
        Assert.Equal((19.7m, "剩余0次", "剩余1次"), (game.user.Balance, Game.Text("text_tixiannub0.3"), Game.Text("text_tixiannub0.5")));
        Assert.Equal("该档位提现次数已用完", Toast(game, "click Withdrawal", "wait 0.1"));
        Assert.Equal("提现成功", Toast(game, "click M10", "click Withdrawal", "wait 0.1"));
        Assert.Equal(9.7m, game.user.Balance);
    }

    [Fact]
    public void SignParametersSortedAndHashed()
    {
        using Game game = new Game();
        HttpManager http = Game.Manager<HttpManager>();
        // Keys come back in ordinal order with their values kept aligned; arrays of different
        // lengths give null.
        var sorted = http.GetDictionaryString(new[] { "ptype", "currentPage", "pageSize" }, new[] { "2", "1", "100" });
        Assert.Equal(new[] { "currentPage", "pageSize", "ptype" }, sorted.Keys);
        Assert.Equal(new[] { "1", "100", "2" }, sorted.Values);
        Assert.Null(http.GetDictionaryString(new[] { "a", "b" }, new[] { "1" }));
        // The expected hash is the standard MD5 of "abc" in upper-case hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", http.Encryption("abc"));
    }

    [Fact]
    public void SplashRotationAndInterstitialReports()
    {
        // Six launches share one server; only the first wipes the device, so the splash counter
        // carries over.
        Server s = new Server();
        string picked = "";
        for (int i = 0; i < 6; i++)
        {
            using Game game = new Game(0, s, i == 0);
            game.Do("wait 1.5");
            // Each launch records which splash log line appeared, as C or G, followed by the
            // stored counter.
            picked += (game.Log.Contains("[CSJ] splash") ? "C" : game.Log.Contains("[GDT] splash") ? "G" : "-") + PlayerPrefs.GetInt("SPLASH_PLAY_COUNT");
            if (i == 5)
            {
                // AddFullAdToServer takes the two report fields and stores the matching report.
                game.Do("send YFAdvMgr AddFullAdToServer 3,3", "send YFAdvMgr AddFullAdToServer 3,5");
                Assert.Equal(new[] { "7000002,3,3", "6000000002,3,5" }, game.user.AdReports.TakeLast(2));
            }
        }
        // Counters 1 to 3 come with C and 4 with G; the next launch shows G with the counter reset
        // to 0, and then C starts over at 1.
        Assert.Equal("C1C2C3G4G0C1", picked);
        s.Stop();
    }

    [Fact]
    public void PicturesCachedOnTheDevice()
    {
        using Game game = Game.LoggedIn();
        var hits = game.server.PictureHits;
        // hits counts server requests per picture path; entering level 1 fetches each picture
        // once.
        game.Do("click ToLevelFindDifferent", "wait 1", "level 1", "wait 1");
        Assert.Equal((1, 1), (hits["/img/2/1-1.png"], hits["/img/2/1-2.png"]));
        // Re-entering the level reads both pictures from the device cache, so no new request is
        // made.
        game.Do("click ExitGame", "click Exit", "level 1", "wait 1");
        Assert.Equal((1, 1), (hits["/img/2/1-1.png"], hits["/img/2/1-2.png"]));
        Assert.True(Game.Shown("canvas_game_finddifferent"));
        // Deleting one cached file forces only that picture to be fetched again.
        File.Delete(Game.Phone + "/FindDifferent/c1-1.jpg");
        game.Do("click ExitGame", "click Exit", "level 1", "wait 1");
        Assert.Equal((2, 1), (hits["/img/2/1-1.png"], hits["/img/2/1-2.png"]));
    }

    [Fact]
    public void LoadingAnimationLoopsOrStops()
    {
        using Game game = new Game();
        Image image = Game.Get<Image>("loading");
        // 4 sprites, 0.2 s each
        game.Do("send GameManager LoadImg", "wait 0.5");
        Assert.Equal("loading3", image.sprite.name);
        game.Do("wait 0.4");
        Assert.Equal("loading1", image.sprite.name);
        // With looping off, the frames run on to loading4 and stay there.
        Game.Get<FrameAnimtion3D>("loading").isLoop = false;
        game.Do("wait 0.5");
        Assert.Equal("loading4", image.sprite.name);
        game.Do("wait 0.5");
        Assert.Equal("loading4", image.sprite.name);
    }
}
