/*
 * Shows the wallet and red-packet screens from values that HttpManager holds, and writes the
 * player's choices back to it. Start fetches HttpManager from the object tagged GameManager, so
 * every other method needs Start to have run first. The M methods store the chosen amount in
 * withdrawalprice and mark its button, and Withdrawal then asks HttpManager to pay it out.
 * GetRedPaper followed by CloseReward adds a bubble reward to the balance locally.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 钱包与红包：余额、气泡次数、九个提现金额、三个限次金额的剩余次数、提现记录和气泡红包
/// </summary>
public class RedPaperManager : MonoBehaviour
{
    private HttpManager httpManager;

    public Text text_price;//余额
    public Text text_redtips;//剩余气泡次数
    public Text[] text_tixiannub = new Text[3];//0.3 0.5 1元剩余提现次数
    public GameObject[] button_price = new GameObject[9];//九个提现金额按钮，子物体0为选中标记
    public GameObject[] record = new GameObject[10];//提现记录行：子物体0时间 1结果 2金额
    public Text text_getredpaper;//气泡红包金额

    private int reward;//当前红包金额

    void Start()
    {
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
    }

    public void UpdateRedPaperText()//更新余额与气泡次数
    {
        text_price.text = httpManager.price;
        text_redtips.text = httpManager.redtips.ToString();
    }

    public void UpdateTiXianNub()//更新限次金额的剩余次数
    {
        for (int i = 0; i < text_tixiannub.Length; i++)
        {
            text_tixiannub[i].text = string.Format("剩余{0}次", httpManager.tixiannub[i]);
        }
    }

    public void UpdateRecord()//更新提现记录
    {
        for (int i = 0; i < record.Length; i++)
        {
            // Rows past recordnub are hidden: with recordnub 3, rows 0 to 2 show, and no more than
            // the 10 rows can ever show.
            record[i].SetActive(i < httpManager.recordnub);
            if (i < httpManager.recordnub)
            {
                record[i].transform.GetChild(0).GetComponent<Text>().text = httpManager.record_addtime[i];
                record[i].transform.GetChild(1).GetComponent<Text>().text = httpManager.record_result[i];
                record[i].transform.GetChild(2).GetComponent<Text>().text = httpManager.record_price[i];
            }
        }
    }

    public void Withdrawal()//提现
    {
        // With no amount chosen yet, this shows an Android message and sends nothing.
        if (string.IsNullOrEmpty(httpManager.withdrawalprice))
        {
            AndroidMgr.ShowAndroidMessage("请选择提现金额");
            return;
        }
        httpManager.Tixian();
    }

    //选择提现金额
    public void M3()
    {
        ChoosePrice(0, "0.3");
    }
    public void M5()
    {
        ChoosePrice(1, "0.5");
    }
    public void M1()
    {
        ChoosePrice(2, "1");
    }
    public void M10()
    {
        ChoosePrice(3, "10");
    }
    public void M30()
    {
        ChoosePrice(4, "30");
    }
    public void M50()
    {
        ChoosePrice(5, "50");
    }
    public void M100()
    {
        ChoosePrice(6, "100");
    }
    public void M200()
    {
        ChoosePrice(7, "200");
    }
    public void M500()
    {
        ChoosePrice(8, "500");
    }

    private void ChoosePrice(int index, string price)
    {
        httpManager.withdrawalprice = price;
        // Only the chosen button's child 0 mark is shown, so index must follow the order of
        // button_price.
        for (int i = 0; i < button_price.Length; i++)
        {
            button_price[i].transform.GetChild(0).gameObject.SetActive(i == index);
        }
    }

    public void GetRedPaper(int reward)//显示气泡红包金额
    {
        this.reward = reward;
        text_getredpaper.text = string.Format("{0}元", reward);
    }

    public void CloseReward()//领取红包，余额加上红包金额，气泡次数减一
    {
        // The balance is a string parsed with the invariant culture: "1.50" plus a reward of 2
        // becomes "3.50".
        decimal price = decimal.Parse(httpManager.price, CultureInfo.InvariantCulture) + reward;
        httpManager.price = price.ToString("0.00", CultureInfo.InvariantCulture);
        httpManager.redtips--;
        reward = 0;
        UpdateRedPaperText();
    }
}
