/*
 * Central target for UI button OnClick events. Each public method forwards to one of three
 * components fetched in Start from the object tagged GameManager: GameManager for screens, play
 * and settings, RedPaperManager for the wallet cash-out tiers, and GuideManager for the tutorial
 * pages. Apart from Refuse, the methods hold no logic, so behavior changes belong in the target
 * components. Renaming a public method here breaks any persistent OnClick binding that refers to
 * it by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour
{
    private GameManager gameManager;
    private RedPaperManager redPaperManager;
    private GuideManager guideManager;
    void Start()
    {
        // All three lookups assume one object carries the GameManager tag and all three
        // components. A missing component leaves its field null, and every forwarding method that
        // uses it then throws.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        redPaperManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<RedPaperManager>();
        guideManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GuideManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    ////按钮逻辑
    //登陆页
    public void ToLogin()
    {
        // The login and register screen buttons, all handled by GameManager.
        gameManager.ToLogin();
    }
    public void LoginSuccess()
    {
        gameManager.LoginSuccess();
    }
    public void Quit()
    {
        gameManager.Quit();
    }
    public void Login()
    {
        gameManager.Login();
    }
    public void Register()
    {
        gameManager.Register();
    }
    public void RegisterToLogin()
    {
        gameManager.RegisterToLogin();
    }
    public void LoginToRegister()
    {
        gameManager.LoginToRegister();
    }
    //钱包页
    public void ToWallet()
    {
        // The wallet, withdrawal and bubble screens open and close through GameManager.
        gameManager.ToWallet();
    }
    public void CloseWallet()
    {
        gameManager.CloseWallet();
    }
    //提现
    public void ToWithdrawal()
    {
        gameManager.ToWithdrawal();
    }
    public void CloseWithdrawal()
    {
        gameManager.CloseWithdrawal();
    }
    public void ToBubble()
    {
        gameManager.ToBubble();
    }
    public void BubbleAD()
    {
        gameManager.BubbleAD();
    }
    public void CloseBubble()
    {
        gameManager.CloseBubble();
    }
    public void CloseGetBubble()
    {
        gameManager.CloseGetBubble();
    }
    public void Withdrawal()
    {
        // Withdrawal and the M-tier buttons go to RedPaperManager rather than GameManager. Each
        // cash-out tier has its own method, so adding a tier means adding a method here and its
        // counterpart there.
        redPaperManager.Withdrawal();
    }
    public void M3()
    {
        redPaperManager.M3();
    }
    public void M5()
    {
        redPaperManager.M5();
    }
    public void M1()
    {
        redPaperManager.M1();
    }
    public void M10()
    {
        redPaperManager.M10();
    }
    public void M30()
    {
        redPaperManager.M30();
    }
    public void M50()
    {
        redPaperManager.M50();
    }
    public void M100()
    {
        redPaperManager.M100();
    }
    public void M200()
    {
        redPaperManager.M200();
    }
    public void M500()
    {
        redPaperManager.M500();
    }






    //切换模式
    public void ToLevelFindDifferent()
    {
        // Switches between the spot-the-difference and find-the-object level lists.
        gameManager.ToLevelFindDifferent();
    }
    public void ToLevelFindThing()
    {
        gameManager.ToLevelFindThing();
    }
    //左右翻页
    public void PageUp()
    {
        gameManager.PageUp();
    }
    public void PageDown()
    {
        gameManager.PageDown();
    }
    //返回主页
    public void BackHome()
    {
        gameManager.BackHome();
    }
    //提示
    public void UseTips()
    {
        // The names differ here: UseTips calls GameManager.ShowTips.
        gameManager.ShowTips();
    }
    //加时间
    public void AddTime()
    {
        gameManager.AddTime();
    }
    //下一关
    public void Next(){
        gameManager.Next();
    }
    //再来一次
    public void Again(){
        gameManager.Again();
    }
    //回到关卡
    public void BackLevel()
    {
        gameManager.BackLevel();
    }
    //退出游戏
    public void ExitGame()
    {
        gameManager.ExitGame();
    }
    //确认退出
    public void Exit()
    {
        gameManager.Exit();
    }
    //取消退出
    public void NotExit()
    {
        gameManager.NotExit();
    }
    //领取时间排名
    public void Rank()
    {
        // Rank, Rank_different and Rank_thing are separate GameManager entry points, one for each
        // ranking view.
        gameManager.Rank();
    }
    //关闭领取时间排名
    public void CloseRank()
    {
        gameManager.CloseRank();
    }
    //找不同领时间排行榜
    public void Rank_different()
    {
        gameManager.Rank_different();
    }
    //找物领时间排名
    public void Rank_thing()
    {
        gameManager.Rank_thing();
    }
    //设置
    public void SetUp()
    {
        gameManager.SetUp();
    }
    //打开隐私条款二级窗口
    public void Privacy()
    {
        gameManager.Privacy();
    }
    //打开用户协议二级窗口
    public void UserAgreement()
    {
        gameManager.UserAgreement();
    }
    //关闭隐私条款二级窗口
    public void ClosePrivacyClause()
    {
        gameManager.ClosePrivacyClause();
    }
    //关闭用户协议二级窗口
    public void CloseUserAgreement()
    {
        gameManager.CloseUserAgreement();
    }
    //打开隐私条款
    public void ToPrivacyclause_open()
    {
        gameManager.ToPrivacyclause_open();
    }
    ////打开用户协议
    public void ToUserAgreement_open()
    {
        gameManager.ToUserAgreement_open();
    }
    //关于我们
    public void AboutUs()
    {
        gameManager.AboutUs();
    }
    //返回设置
    public void BackSetUp()
    {
        gameManager.BackSetUp();
    }
    //背景音乐设置
    public void BGM()
    {
        // Audio toggles for background music and sound effects.
        gameManager.BGM();
    }
    //声音
    public void Source()
    {
        gameManager.Source();
    }
    //防沉迷
    public void FCM_Close()
    {
        gameManager.FCM_Close();
    }
    public void IKnow()
    {
        // The casing differs: IKnow forwards to Iknow.
        gameManager.Iknow();
    }
    public void Refuse()
    {
        // Refuse is the only handler that acts on its own. It quits the application, which has no
        // effect inside the editor.
        Application.Quit();
    }
    //关闭指引1
    public void CloseGuide_Different()
    {
        guideManager.CloseGuide_Different();
    }
    //关闭指引2
    public void CloseGuide_Thing()
    {
        guideManager.CloseGuide_Thing();
    }
    //指引1左翻页
    public void PageUp_different()
    {
        guideManager.PageUp_different();
    }
    //指引1右翻页
    public void PageDown_different()
    {
        guideManager.PageDown_different();
    }
    //指引2左翻页
    public void PageUp_Thing()
    {
        // The guide paging handlers map the capitalized Thing names to GuideManager methods that
        // end in lowercase thing.
        guideManager.PageUp_thing();
    }
    //指引2右翻页
    public void PageDown_Thing()
    {
        guideManager.PageDown_thing();
    }

}
