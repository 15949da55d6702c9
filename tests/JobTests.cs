/*
 * Drives each player-facing feature end to end through Game: launch, agreements, logins, level
 * lists, both puzzle modes, props, wallet, ads, guides and loading pages. Each test types commands
 * as a player would, then checks scene visibility, texts, the captured log and the server's
 * account records. Several tests pass one Server through successive launches with newDevice false
 * to model reopening the same phone. DifferentGroups and ThingGroups hold one tap per answer
 * group, so replaying either one clears a level with all five found.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of DESIGN.md, driven as a person plays it.</summary>
public class JobTests
{
    // a1.json的五组格子从这些编号开始；b1.json同理
    static readonly string[] DifferentGroups = { "tap 0", "tap 6", "tap 12", "tap 21", "tap 25" };
    /// <summary>
    /// Each array is replayed whole with Do, and every tap lands inside a different group, so all
    /// five count.
    /// </summary>
    static readonly string[] ThingGroups = { "tap 0", "tap 4", "tap 10", "tap 16", "tap 24" };

    /// <summary>
    /// Ticks the toggle and confirms twice: the first pair clears the privacy page and the second
    /// clears the user-agreement page, the order FirstRunAgreementThenLoginByItself checks step by
    /// step. The caller must dispose the returned launch so the console capture is undone.
    /// </summary>
    static Game Agreed(int loginType = 1, Server server = null)
    {
        Game game = new Game(loginType, server);
        game.Do("send GameManager AgreeToggle true", "click IKnow", "send GameManager AgreeToggle true", "click IKnow");
        return game;
    }

    [Fact]
    public void LaunchSetsScreensMusicSdkSplashAndBackground()
    {
        using Game game = new Game();
        // Five seconds covers the splash and startup. After that, home and the enter page are up
        // while the login, game and load canvases stay hidden.
        game.Do("wait 5");
        Assert.True(Game.Shown("canvas_home") && Game.Shown("canvas_enter"));
        Assert.False(Game.Shown("canvas_login") || Game.Shown("canvas_game_finddifferent") || Game.Shown("canvas_load"));
        Assert.Equal("bgm", Game.Get<AudioSource>("Music").clip.name);
        Assert.True(Game.Get<AudioSource>("Music").isPlaying);
        Assert.Contains("初始化``````True", game.Log);
        Assert.Contains("[CSJ] splash shows and ends", game.Log);
        // This is the first launch on a wiped device, so the stored splash counter reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt("SPLASH_PLAY_COUNT"));
        Assert.False(Game.Shown("AwakeLogo"));
        // The background's y scale is 10 / 19.2 ≈ 0.521, compared to three decimals.
        Assert.Equal(10 / 19.2f, Game.Find("Background").transform.localScale.y, 3);
    }

    [Fact]
    public void FirstRunAgreementThenLoginByItself()
    {
        // The server is kept so the later launches find the same accounts and device data.
        Server server;
        using (Game game = new Game())
        {
            server = game.server;
            Assert.True(Game.Shown("canvas_privacy_open"));
            // Confirming without the toggle only toasts and leaves the privacy page open.
            game.Do("click IKnow");
            Assert.Contains("[toast] 同意协议才可继续使用", game.Log);
            Assert.True(Game.Shown("canvas_privacy_open"));
            game.Do("send GameManager AgreeToggle true", "click IKnow");
            Assert.True(Game.Shown("canvas_useragreement_open") && !Game.Shown("canvas_privacy_open"));
            game.Do("send GameManager AgreeToggle true", "click IKnow");
            Assert.False(Game.Shown("canvas_useragreement_open") || Game.Shown("canvas_privacy_open"));
            // Refusing quits before any login, so no account exists yet.
            game.Do("click Refuse");
            Assert.True(Player.quit);
            Assert.Empty(server.Users);
        }
        // With the same server and no wipe, the accepted agreement is remembered and login type 1
        // signs in by itself as a "wx" account.
        using (Game wechat = new Game(1, server, newDevice: false))
        {
            wechat.Do("wait 1");
            Assert.False(Game.Shown("canvas_privacy_open"));
            Assert.Equal("wx", wechat.user.LoginType);
        }
        // Login type 0 signs in as a visitor and goes straight to home, skipping the enter page.
        using (Game visitor = new Game(0, server, newDevice: false))
        {
            visitor.Do("wait 1");
            Assert.Equal("visitor", visitor.user.LoginType);
            Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_enter"));
        }
    }

    [Fact]
    public void DeviceLoginShowsHome()
    {
        // 网络不通：登录失败，加载页照常关闭
        using (Game offline = new Game())
        {
            // Stopping the server makes the login request fail; six seconds is long enough for the
            // loading page to close anyway.
            offline.server.Stop();
            offline.Do("click ToLogin", "wait 6");
            Assert.True(Game.Shown("canvas_enter") && !Game.Shown("canvas_loading"));
        }
        using Game game = Game.LoggedIn();
        Assert.True(Game.Shown("canvas_home"));
        Assert.False(Game.Shown("canvas_enter"));
        // Home shows the account's nickname, and the head texture is named after the last segment
        // of the HeadImg URL.
        Assert.Equal(game.user.Nickname, Game.Text("nickname"));
        Assert.Equal(game.user.HeadImg.Split('/').Last(), Game.Get<RawImage>("head").texture.name);
        // A new account starts with two of each prop and a zero balance, shown as 0.00.
        Assert.Equal(2, Game.Manager<HttpManager>().prop1);
        Assert.Equal(2, Game.Manager<HttpManager>().prop2);
        Assert.Equal("0.00", Game.Text("text_price"));
        // 两种模式的关卡列表：第1关可玩，第2关上锁
        foreach (string all in new[] { "button_differentlevel_all", "button_thing_all" })
        {
            // Child 7 of a level button is its lock: hidden for level 1 and shown for level 2.
            Assert.False(Game.Find(all).transform.GetChild(0).GetChild(7).gameObject.activeSelf);
            Assert.True(Game.Find(all).transform.GetChild(1).GetChild(7).gameObject.activeSelf);
        }
    }

    [Fact]
    public void AccountLoginWithChecksAndServerAnswer()
    {
        using Game game = new Game();
        // The account is seeded with the salted, upper-case MD5 hash that the server compares
        // against, so typing secret123 matches it.
        game.server.Users.Add(new User { Token = "t1", LoginType = "phone", Phone = "13800000000", Nickname = "小明", HeadImg = game.server.BaseUrl + "/headimg/9.png", PasswordHash = Server.Md5Upper("secret123" + Server.Salt) });
        game.Do("click LoginToRegister");
        Assert.True(Game.Shown("canvas_register") && !Game.Shown("canvas_login"));
        game.Do("click RegisterToLogin");
        Assert.True(Game.Shown("canvas_login") && !Game.Shown("canvas_register"));
        // A seven-digit number fails the client-side format check before any request is sent.
        game.Do("type account_login 1380000", "type password_login secret123", "click Login");
        Assert.Contains("[toast] 您输入的手机号格式不正确", game.Log);
        // A wrong password reaches the server, its refusal comes back as a toast, and the login
        // page stays open.
        game.Do("type account_login 13800000000", "type password_login wrong", "click Login", "wait 1");
        Assert.Contains("[toast] 密码错误", game.Log);
        Assert.True(Game.Shown("canvas_login"));
        game.Do("type password_login secret123", "click Login", "wait 1");
        Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_login"));
        Assert.Equal("小明", Game.Text("nickname"));
        // A successful account login stores the phone number in PlayerPrefs.
        Assert.Equal("13800000000", PlayerPrefs.GetString("userphone"));
    }

    [Fact]
    public void RegisterThenLoggedInWithTheTypedAccount()
    {
        using Game game = new Game();
        // Registration sends phone, password and email, and the server stores the password as the
        // same salted hash it uses for login.
        game.Do("click LoginToRegister", "type account_register 13912345678", "type password_register abcd1234",
            "type passwordagain_register abcd1234", "type email_register me@example.com", "click Register", "wait 1");
        User user = game.server.Users.Single();
        Assert.Equal("13912345678", user.Phone);
        Assert.Equal("me@example.com", user.Email);
        Assert.Equal(Server.Md5Upper("abcd1234" + Server.Salt), user.PasswordHash);
        // After registering, the phone is copied into the login field and the account logs in,
        // with the phone number as its nickname.
        Assert.Equal("13912345678", Game.Get<InputField>("account_login").text);
        Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_register"));
        Assert.Equal("13912345678", Game.Text("nickname"));
    }

    [Fact]
    public void WeChatLoginWithAntiAddiction()
    {
        Server server;
        // This launch only accepts both agreements, so the later launches on the same device skip
        // them.
        using (Game first = Agreed())
        {
            server = first.server;
        }
        using (Game minor = new Game(1, server, newDevice: false))
        {
            minor.Do("wait 1");
            // Login type 1 brings up the real-name form, and the account is recorded as not adult.
            Assert.Contains("the real-name form is up", minor.Log);
            Assert.False(minor.user.IsAdult);
            // StopLogin takes comma-separated fields; the second and third become the two times
            // shown on the notice.
            minor.Do("send GameManager StopLogin 1,22:00,08:00,1");
            Assert.True(Game.Shown("canvas_fcm"));
            Transform notice = Game.Find("notice").transform;
            Assert.Equal("22:00", notice.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("08:00", notice.GetChild(1).GetComponent<Text>().text);
            minor.Do("click FCM_Close");
            Assert.False(Game.Shown("canvas_fcm"));
            // 未成年回调之后，实名登录只会再次弹出防沉迷
            minor.Do("send GameManager ReadyToLogin phone1", "wait 1.5");
            // Both the notice and the enter page remain, so no login completed.
            Assert.True(Game.Shown("canvas_fcm") && Game.Shown("canvas_enter"));
        }
        using (Game adult = new Game(1, server, newDevice: false))
        {
            // In a new launch, ReadyToLogin with a device id completes the login as an adult and
            // stores that device on the account.
            adult.Do("wait 1", "send GameManager ReadyToLogin phone1", "wait 1.5");
            Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_enter"));
            Assert.True(adult.user.IsAdult);
            Assert.Equal("phone1", adult.user.Device);
        }
        using (Game again = new Game(1, server, newDevice: false))
        {
            // Once the account is adult, a later launch logs straight in without the real-name
            // form.
            again.Do("wait 1");
            Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_enter"));
            Assert.DoesNotContain("the real-name form is up", again.Log);
        }
    }

    [Fact]
    public void VisitorLogin()
    {
        using Game game = new Game(0);
        // Visitors skip the agreement pages and land on home, and the PlayerPrefs key istheone is
        // set to 1.
        game.Do("wait 1");
        Assert.False(Game.Shown("canvas_privacy_open"));
        Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_enter"));
        Assert.Equal("visitor", game.user.LoginType);
        Assert.Equal(game.user.Nickname, Game.Text("nickname"));
        Assert.Equal(1, PlayerPrefs.GetInt("istheone"));
    }

    [Fact]
    public void LevelListsWithStarsLocksAndPages()
    {
        using Game game = Game.LoggedIn();
        // Stars[2] holds find-differences results by level index: level 1 gets three stars and
        // level 27 gets one.
        game.user.Stars[2][0] = 3;
        game.user.Stars[2][26] = 1;
        game.Do("click ToLevelFindDifferent", "wait 0.5");
        Transform all = Game.Find("button_differentlevel_all").transform;
        Assert.True(Game.Shown("canvas_level_finddifferent") && !Game.Shown("canvas_home"));
        // With three stars set, children 0 to 5 of the level 1 button are all active.
        Assert.True(Enumerable.Range(0, 6).All(i => all.GetChild(0).GetChild(i).gameObject.activeSelf));
        // The best level stays 1, and level 3 is refused with the not-unlocked toast.
        Assert.Equal(1, Game.Manager<GameManager>().finddifferentbestlv);
        game.Do("level 3");
        Assert.Contains("[toast] 关卡尚未解锁", game.Log);
        game.Do("click PageDown");
        // Page two of four starts at level 26, so its second button is level 27. It is unlocked
        // and has child 4 hidden with its single star.
        Assert.Equal("2/4", Game.Text("leveldifferentpage"));
        Assert.Equal("27", all.GetChild(1).GetChild(6).GetComponent<Text>().text);
        Assert.False(all.GetChild(1).GetChild(7).gameObject.activeSelf);
        Assert.False(all.GetChild(1).GetChild(4).gameObject.activeSelf);
        game.Do("click PageUp", "click BackHome", "click ToLevelFindThing", "wait 0.5", "click PageDown");
        // The find-objects list has six pages, and its page two also starts at 26, at 25 levels
        // per page.
        Assert.Equal("2/6", Game.Text("levelthingpage"));
        Assert.Equal("26", Game.Find("button_thing_all").transform.GetChild(0).GetChild(6).GetComponent<Text>().text);
        game.Do("click BackHome");
        Assert.True(Game.Shown("canvas_home") && !Game.Shown("canvas_level_findthing"));
    }

    [Fact]
    public void FindDifferencesRound()
    {
        using Game game = Game.LoggedIn();
        // Entering level 1 loads both pictures, 1-1.png and 1-2.png, and leaves a cached copy
        // under the phone directory.
        game.Do("click ToLevelFindDifferent", "level 1", "wait 1");
        Assert.True(Game.Shown("canvas_game_finddifferent") && !Game.Shown("canvas_level_finddifferent"));
        Assert.Equal("1-1.png", Game.Get<RawImage>("differentimage1").texture.name);
        Assert.Equal("1-2.png", Game.Get<RawImage>("differentimage2").texture.name);
        Assert.True(System.IO.File.Exists(Game.Phone + "/FindDifferent/c1-2.jpg"));
        game.Do("wait 2");
        // Two seconds later the countdown from 120 reads 01：5x, using the full-width colon the
        // game prints.
        Assert.StartsWith("01：5", Game.Text("countdowntext"));
        // Cell 7 falls in the group starting at 6, so marker index 1 lights in both position4 and
        // position5 and the score reads 1/5.
        game.Do("tap 7");
        Assert.Equal("已找出1/5", Game.Text("scoretext"));
        Assert.True(Game.Find("position4").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.True(Game.Find("position5").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        int before = Game.Manager<GameManager>().gametime;
        // A miss takes 20 seconds off the clock and shows -20s.
        game.Do("miss");
        Assert.Equal(before - 20, Game.Manager<GameManager>().gametime);
        Assert.Equal("-20s", Game.Text("downtime"));
        // Group 1 is already found, so the other four taps complete the round.
        game.Do(DifferentGroups);
        game.Do("wait 2");
        Assert.True(Game.Shown("canvas_gamesuccess"));
        // Children 3 to 5 of gameoverscore are the star row. All three show, and the server
        // records 3 for level 1.
        Assert.True(Enumerable.Range(3, 3).All(i => Game.Find("gameoverscore").transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(3, game.user.Stars[2][0]);
        // Winning unlocks level 2 in the list behind the result page.
        Assert.False(Game.Find("button_differentlevel_all").transform.GetChild(1).GetChild(7).gameObject.activeSelf);
        // Next starts level 2. Waiting 125 seconds runs out its 120-second clock, which ends in
        // game over with 0 stars saved.
        game.Do("click Next", "wait 1", "wait 125");
        Assert.True(Game.Shown("canvas_gameover") && !Game.Shown("canvas_game_finddifferent"));
        Assert.Equal(0, game.user.Stars[2][1]);
        // 下载失败不写入缓存
        System.IO.File.Delete(Game.Phone + "/FindDifferent/c2-1.jpg");
        // With the server stopped the retry download fails, and no cache file is written.
        game.server.Stop();
        game.Do("click Again", "wait 1");
        Assert.False(System.IO.File.Exists(Game.Phone + "/FindDifferent/c2-1.jpg"));
    }

    [Fact]
    public void FindObjectsRound()
    {
        using Game game = Game.LoggedIn();
        // In find-objects mode the scene is 1-1.png, and the strip holds the five target pictures
        // 1-3 to 1-7 in order.
        game.Do("click ToLevelFindThing", "level 1", "wait 1");
        Assert.True(Game.Shown("canvas_game_findthing"));
        Assert.Equal("1-1.png", Game.Get<RawImage>("findthingimage").texture.name);
        Transform strip = Game.Find("thingparent").transform;
        Assert.Equal(new[] { "1-3.png", "1-4.png", "1-5.png", "1-6.png", "1-7.png" },
            Enumerable.Range(0, strip.childCount).Select(i => strip.GetChild(i).GetComponent<RawImage>().texture.name));
        // Cell 5 lies in the group starting at 4. That marks strip item 1 and marker index 1 of
        // position6, while item 0 stays unmarked.
        game.Do("tap 5");
        Assert.True(strip.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.False(strip.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(Game.Find("position6").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
        game.Do(ThingGroups);
        game.Do("wait 2");
        Assert.True(Game.Shown("canvas_gamesuccess"));
        // Found items leave the strip, so after all five the strip has no children; Stars[1]
        // records this mode.
        Assert.Equal(0, strip.childCount);
        Assert.Equal(3, game.user.Stars[1][0]);
    }

    [Fact]
    public void PropsSpendOnTheServerAndVideoGrantsOne()
    {
        using Game game = Game.LoggedIn();
        // UseTips spends one of the two hints, so the count drops to 1 on screen and on the
        // server, and marker 1 of position4 shows its hint child.
        game.Do("click ToLevelFindDifferent", "level 1", "wait 1", "click UseTips");
        Assert.Equal("1", Game.Text("prop_tipstext"));
        Assert.True(Game.Find("position4").transform.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.Equal(1, game.user.Hints);
        Assert.Equal(2, game.user.Times);
        int before = Game.Manager<GameManager>().gametime;
        // AddTime adds 20 seconds and spends one of the two time props, which shows in
        // HttpManager.prop2 and on the server.
        game.Do("click AddTime");
        Assert.Equal(before + 20, Game.Manager<GameManager>().gametime);
        Assert.Equal("1", Game.Text("prop_addtimetext"));
        Assert.Equal(1, Game.Manager<HttpManager>().prop2);
        Assert.Equal(1, game.user.Times);
        Assert.Equal(1, game.user.Hints);
        // The two taps end with one hint on screen and on the server, and the log shows a reward
        // video played through.
        game.Do("click UseTips", "click UseTips", "wait 0.1");
        Assert.Equal(1, game.user.Hints);
        Assert.Equal("1", Game.Text("prop_tipstext"));
        Assert.Contains("[CSJ] reward video plays through", game.Log);
    }

    [Fact]
    public void RoundEndNextAgainBackLevelAndExit()
    {
        using Game game = Game.LoggedIn();
        game.Do("click ToLevelFindDifferent", "level 1", "wait 1");
        game.Do(DifferentGroups);
        // Again after a win restarts the same level with the score reset to 0/5.
        game.Do("wait 2", "click Again", "wait 1");
        Assert.True(Game.Shown("canvas_game_finddifferent") && !Game.Shown("canvas_gamesuccess"));
        Assert.Equal("已找出0/5", Game.Text("scoretext"));
        game.Do(DifferentGroups);
        // BackLevel returns to the level list and closes the result page.
        game.Do("wait 2", "click BackLevel", "wait 0.5");
        Assert.True(Game.Shown("canvas_level_finddifferent") && !Game.Shown("canvas_gamesuccess"));
        game.Do("level 1", "wait 1");
        game.Do(DifferentGroups);
        // Next after a level-1 win loads level 2's first picture.
        game.Do("wait 2", "click Next", "wait 1");
        Assert.Equal("2-1.png", Game.Get<RawImage>("differentimage1").texture.name);
        // ExitGame only asks: NotExit keeps the round going, and Exit goes back to the level list.
        game.Do("click ExitGame");
        Assert.True(Game.Shown("canvas_isexit"));
        game.Do("click NotExit");
        Assert.False(Game.Shown("canvas_isexit"));
        Assert.True(Game.Shown("canvas_game_finddifferent"));
        game.Do("click ExitGame", "click Exit");
        Assert.True(Game.Shown("canvas_level_finddifferent") && !Game.Shown("canvas_game_finddifferent"));
        // Leaving the round removes every object tagged Button.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Button"));
        // The abandoned round's clock no longer runs: 130 seconds pass without game over, even
        // after the guide is opened and closed.
        game.Do("wait 130");
        Assert.False(Game.Shown("canvas_gameover"));
        game.Do("send GameManager GuideFindDifferent", "click CloseGuide_Different", "wait 130");
        Assert.False(Game.Shown("canvas_gameover"));
    }

    [Fact]
    public void LeaderboardsOfBothModes()
    {
        using Game game = Game.LoggedIn();
        // The nickname is read before best joins the server list, because Game.user returns the
        // last account.
        string me = game.user.Nickname;
        // The seeded rival has 3 + 3 = 6 find-differences stars and 1 find-objects star, against
        // the player's 2 and 3.
        User best = new User { Token = "t1", Nickname = "高手", HeadImg = game.server.BaseUrl + "/headimg/9.png" };
        best.Stars[2][0] = best.Stars[2][1] = 3;
        best.Stars[1][0] = 1;
        game.user.Stars[2][0] = 2;
        game.user.Stars[1][0] = 3;
        game.server.Users.Add(best);
        game.Do("click Rank", "wait 1");
        Transform different = Game.Find("canvas_rank_different").transform.GetChild(0).GetChild(0);
        // Row 0 of the differences board is the rival: child 2 holds the name, child 4 the star
        // total 6, and child 1 the head texture named after the URL's file. Row 1 is the player
        // with 2.
        Assert.Equal("高手", different.GetChild(0).GetChild(2).GetComponent<Text>().text);
        Assert.Equal("6", different.GetChild(0).GetChild(4).GetComponent<Text>().text);
        Assert.Equal("9.png", different.GetChild(0).GetChild(1).GetComponent<RawImage>().texture.name);
        Assert.Equal("2", different.GetChild(1).GetChild(4).GetComponent<Text>().text);
        Assert.Equal("当前排名：2", Game.Text("text_myrank_different"));
        // The find-objects board ranks the player first, 3 over 1, and only that mode's rank text
        // is shown.
        game.Do("click Rank_thing");
        Assert.True(Game.Shown("canvas_rank_thing") && !Game.Shown("canvas_rank_different"));
        Assert.Equal(me, Game.Find("canvas_rank_thing").transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text);
        Assert.Equal("当前排名：1", Game.Text("text_myrank_thing"));
        Assert.True(Game.Shown("text_myrank_thing") && !Game.Shown("text_myrank_different"));
        game.Do("click CloseRank");
        Assert.False(Game.Shown("canvas_rank"));
    }

    [Fact]
    public void Settings()
    {
        using Game game = Game.LoggedIn();
        // BGM stops the music and greys the button; a second click restores both.
        game.Do("click SetUp", "click BGM");
        Assert.False(Game.Get<AudioSource>("Music").isPlaying);
        Assert.Equal(Color.grey, Game.Get<Image>("button_BGM").color);
        game.Do("click BGM");
        Assert.True(Game.Get<AudioSource>("Music").isPlaying);
        Assert.Equal(Color.white, Game.Get<Image>("button_BGM").color);
        // Source greys its own button the same way.
        game.Do("click Source");
        Assert.Equal(Color.grey, Game.Get<Image>("button_Source").color);
        // Closing the privacy page from settings needs the toggle first, and then returns to
        // settings.
        game.Do("click Privacy", "send GameManager AgreeToggle true", "click ClosePrivacyClause");
        Assert.True(Game.Shown("canvas_setup") && !Game.Shown("canvas_privacy"));
        game.Do("click UserAgreement", "click BackSetUp", "click AboutUs");
        Assert.True(Game.Shown("canvas_aboutus") && !Game.Shown("canvas_setup"));
        // Quit logs out to the enter page, closing home and settings.
        game.Do("click BackSetUp", "click Quit");
        Assert.True(Game.Shown("canvas_enter") && !Game.Shown("canvas_home") && !Game.Shown("canvas_setup"));
    }

    [Fact]
    public void WalletBalanceWithdrawalAndRecords()
    {
        Server server;
        using (Game first = Game.LoggedIn())
        {
            // The balance of 20 is set directly on the server account that the first launch
            // created.
            first.user.Balance = 20;
            server = first.server;
        }
        using (Game game = new Game(1, server))
        {
            // A second launch on a wiped device, using the same server, logs in and shows 20.00 in
            // the wallet.
            game.Do("click ToLogin", "wait 1", "click ToWallet", "click ToWithdrawal");
            Assert.Equal("20.00", Game.Text("text_price"));
            // The 0.3 tier allows one withdrawal.
            Assert.Equal("剩余1次", Game.Text("text_tixiannub0.3"));
            // Selecting a tier shows child 0 of its button and clears the other buttons.
            game.Do("click M10");
            Assert.True(Game.Find("M10").transform.GetChild(0).gameObject.activeSelf);
            Assert.False(Game.Find("M0.3").transform.GetChild(0).gameObject.activeSelf);
            // 10 is withdrawn, then 0.3: 20 − 10 − 0.3 = 9.7 is left, and the 0.3 tier has no
            // withdrawals left.
            game.Do("click Withdrawal", "wait 0.1", "click M3", "click Withdrawal", "wait 0.1");
            Assert.Contains("[toast] 提现成功", game.Log);
            Assert.Equal(9.7m, game.user.Balance);
            Assert.Equal("剩余0次", Game.Text("text_tixiannub0.3"));
            Assert.Equal("9.70", Game.Text("text_price"));
            game.Do("click CloseWithdrawal", "click CloseWallet");
            Assert.False(Game.Shown("canvas_mywallet") || Game.Shown("canvas_withdrawal"));
        }
        using (Game later = new Game(1, server))
        {
            later.Do("click ToLogin", "wait 1");
            // A later launch lists the records newest first: 0.3, then 10, with the third row
            // hidden.
            Assert.Equal("0.3", Game.Find("record1").transform.GetChild(2).GetComponent<Text>().text);
            Assert.Equal("10", Game.Find("record2").transform.GetChild(2).GetComponent<Text>().text);
            Assert.False(Game.Find("record3").activeSelf);
        }
    }

    [Fact]
    public void BubbleRedPacket()
    {
        using Game game = Game.LoggedIn();
        // Watching the bubble ad pays out between 1 and 3 (shown with the unit 元), leaves 4
        // red-packet tips, and stores one ad report.
        game.Do("click ToBubble", "click BubbleAD", "wait 0.1");
        Assert.True(Game.Shown("canvas_getbubbleredpaper") && !Game.Shown("canvas_bubblead"));
        decimal won = game.user.Balance;
        Assert.InRange(won, 1, 3);
        Assert.Equal(won + "元", Game.Text("text_getredpaper"));
        Assert.Equal(4, game.user.Redtips);
        Assert.Equal("900000001,1,1", game.user.AdReports.Single());
        game.Do("click CloseGetBubble");
        Assert.False(Game.Shown("canvas_getbubbleredpaper"));
        // Closing the prize page refreshes home with the new balance formatted to two decimals.
        Assert.Equal(won.ToString("0.00"), Game.Text("text_price"));
        Assert.Equal("4", Game.Text("text_redtips"));
    }

    [Fact]
    public void GuidesPageAndRestartTheTimer()
    {
        using Game game = Game.LoggedIn();
        // The guide opens after 10 seconds in level 1; paging before the first page only toasts.
        game.Do("click ToLevelFindDifferent", "level 1", "wait 10", "send GameManager GuideFindDifferent", "click PageUp_different");
        Assert.Contains("[toast] 当前已到第一页", game.Log);
        game.Do("click PageDown_different", "click PageDown_different");
        // The close button is missing on page 3 and appears only on page 4, the last; paging past
        // that page toasts.
        Assert.True(Game.Shown("page3") && !Game.Shown("page2") && !Game.Shown("closebutton"));
        game.Do("click PageDown_different");
        Assert.True(Game.Shown("page4") && Game.Shown("closebutton"));
        game.Do("click PageDown_different");
        Assert.Contains("[toast] 当前已到最后一页", game.Log);
        game.Do("click CloseGuide_Different");
        Assert.False(Game.Shown("guide_different"));
        // Closing the guide restarts the round clock at 120 seconds, even though 10 had already
        // passed.
        Assert.Equal(120, Game.Manager<GameManager>().gametime);
        // The find-objects guide pages and closes the same way with its own buttons.
        game.Do("click ExitGame", "click Exit", "click BackHome", "click ToLevelFindThing", "level 1", "wait 1",
            "send GameManager GuideFindThing", "click PageDown_Thing", "click PageUp_Thing", "click CloseGuide_Thing");
        Assert.False(Game.Shown("guide_thing"));
    }

    [Fact]
    public void AdsRotationReportsAndCallbacks()
    {
        using Game game = new Game(0);
        // This is a visitor launch. The two fields below are set so that each video reward adds a
        // hint.
        game.Do("wait 1");
        // 像没有提示道具时一样，奖励为一个提示
        Game.Manager<GameManager>().rewardtype = 2;
        Game.Manager<HttpManager>().prop_type = 1;
        for (int i = 0; i < 7; i++)
        {
            // After seven reward videos, the third report field runs 1, 2, 4, 3, 5 and starts over
            // while the second field stays 1, and no load-first toast appears.
            game.Do("send YFAdvMgr ShowExpressRewardAd", "wait 0.1");
        }
        Assert.Equal(new[] { "1,1", "2,1", "4,1", "3,1", "5,1", "1,1", "2,1" }, game.user.AdReports.Select(r => r.Split(',')[2] + "," + r.Split(',')[1]));
        Assert.DoesNotContain("[toast] 请先加载广告", game.Log);
        // Each video's close is counted, and the seven rewards leave nine hints.
        Assert.Equal(7, game.user.AdCloses);
        Assert.Equal(9, game.user.Hints);
        game.user.AdReports.Clear();
        for (int i = 0; i < 5; i++)
        {
            // Five interstitial requests produce three reports, and the log shows interstitials
            // from two ad networks.
            game.Do("send YFAdvMgr ShowExpressFullScreenVideoAd", "wait 0.1");
        }
        Assert.Contains("[CSJ] interstitial shows", game.Log);
        Assert.Contains("[Sigmob] interstitial shows", game.Log);
        Assert.Equal(new[] { "9000000000000003,3,2", "7000002,3,3", "6000000002,3,5" }, game.user.AdReports);
        // Two banner shows leave a report ending in ",2,2"; closing and clearing log that banner's
        // close and the disposal of the ads.
        game.Do("send YFAdvMgr ShowExpressBannerAd", "send YFAdvMgr ShowExpressBannerAd", "wait 0.1", "send YFAdvMgr CloseBannerAd", "send YFAdvMgr ClearAd");
        Assert.Contains("[CSJ] banner shows", game.Log);
        Assert.Equal("9000000000000002,2,2", game.user.AdReports.Last());
        Assert.Contains("[GDT] banner 9000000000000002 closes", game.Log);
        Assert.Contains("[CSJ] ads disposed", game.Log);
    }

    [Fact]
    public void ToastsAndTipsBox()
    {
        using Game game = new Game();
        // Without logging in, level 2 in the list is refused with the not-unlocked toast.
        game.Do("click ToLevelFindDifferent", "level 2");
        Assert.Contains("[toast] 关卡尚未解锁", game.Log);
        // TipsBox shows its text and hides itself between 0.9 and 1.1 seconds later.
        game.Do("send GameManager TipsBox 网络不好");
        Assert.True(Game.Shown("tipsbox"));
        Assert.Equal("网络不好", Game.Text("tips"));
        game.Do("wait 0.9");
        Assert.True(Game.Shown("tipsbox"));
        game.Do("wait 0.2");
        Assert.False(Game.Shown("tipsbox"));
    }

    [Fact]
    public void LoadingPageAndPictureTimeOut()
    {
        using Game game = new Game();
        // The loading page closes by itself between 4.9 and 5.1 seconds.
        game.Do("send GameManager Loading", "wait 4.9");
        Assert.True(Game.Shown("canvas_loading"));
        game.Do("wait 0.2");
        Assert.False(Game.Shown("canvas_loading"));
        // LoadImg fills the bar to about 0.4 after 2 seconds. When no picture arrives, the load
        // page closes after about 5 seconds with a network toast.
        game.Do("send GameManager LoadImg", "wait 2");
        Assert.Equal(0.4f, Game.Get<Image>("slider_load").fillAmount, 1);
        game.Do("wait 3.1");
        Assert.False(Game.Shown("canvas_load"));
        Assert.Contains("[toast] 加载失败，请检查网络", game.Log);
    }
}
