/*
 * Builds and updates the tap targets for both modes. In gametype 1, every numbered cell is spawned
 * twice, under position1 and position2, so the two pictures match cell for cell. In gametype 2, a
 * single copy goes under position3. All cells sit on a 30-unit grid addressed by one number.
 * CountCenter places one marker per difference at the middle of that difference's cell range, and
 * RightShow and TipsShow later switch that marker's children using the same index.
 * DestroyButtonBig removes every spawned object by tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonControl : MonoBehaviour
{
    private GameManager gameManager;
    public GameObject position1;
    public GameObject position2;
    public GameObject position3;
    public GameObject position4;
    public GameObject position5;
    //找物
    public GameObject position6;
    public GameObject buttonprefab;
    public GameObject buttoncenterprefab;
    private float centerX;
    private float centerY;
    private float buttonX;
    private float buttonY;
    public GameObject buttonbig;
    private int nub;
    private int center;
    /// <summary>
    /// Cell slots are indexed by the caller's buttonnub, which must stay below 672 in gametype 1
    /// and below 7000 in gametype 2; otherwise the assignment throws IndexOutOfRangeException.
    /// </summary>
    GameObject[] button1 = new GameObject[672];
    GameObject[] button2 = new GameObject[672];
    GameObject[] button3 = new GameObject[7000];
    /// <summary>
    /// Marker arrays hold at most ten entries. RightShow and TipsShow read them by the index
    /// CountCenter used, so a marker must be created before it can be shown.
    /// </summary>
    GameObject[] buttoncenter1 = new GameObject[10];
    GameObject[] buttoncenter2 = new GameObject[10];
    GameObject[] buttoncenter3 = new GameObject[10];
    private int thebuttonnub;
    private int thecenternub;

    void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {
        
    }

    //移除所有大按钮
    public void DestroyButtonBig()
    {
        // Objects are found by tag, not through the arrays, so the array slots keep pointing at
        // destroyed objects until a later InstanceButton or CountCenter call overwrites them.
        GameObject[] Buttons = GameObject.FindGameObjectsWithTag("Button");
        GameObject[] ButtonCenters = GameObject.FindGameObjectsWithTag("ButtonCenter");
        GameObject[] Things = GameObject.FindGameObjectsWithTag("Thing");
        for (int i = 0; i < Buttons.Length; i++)
        {
            Destroy(Buttons[i]);
        }
        for (int i = 0; i < ButtonCenters.Length; i++)
        {
            Destroy(ButtonCenters[i]);
        }
        for (int i = 0; i < Things.Length; i++)
        {
            Destroy(Things[i]);
        }
    }

    //生成大按钮
    public void InstanceButton(int buttonnub, int nub)
    {
        thebuttonnub++;
        if (gameManager.gametype == 1)
        {
        // The grid is row-major with 32 columns: the column is nub % 32 and the row is nub / 32.
        // Each cell is 30 units, with offsets of 45 and 15, and y grows downward. For nub 33,
        // column 1 gives x = 45 and row 1 gives y = -45.
        buttonX = ((nub % 32) - 1) * 30 + 45;
        buttonY = -((nub / 32) * 30 + 15);
        button1[buttonnub] = Instantiate(buttonprefab);                     //实例化第N个按钮
     
        button1[buttonnub].transform.parent = position1.transform;                 //改变它的父级    

        // ButtonEvent parses this label back into the index on click, so it must stay a plain
        // integer.
        button1[buttonnub].transform.GetChild(0).GetComponent<Text>().text = "" + buttonnub + "";  //给显示序号的SON设值

        button1[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonX, buttonY); //设置坐标

        // The second copy uses the same index and position, so the cell lines up on the second
        // picture.
        button2[buttonnub] = Instantiate(buttonprefab);                     //实例化第N个按钮

        button2[buttonnub].transform.parent = position2.transform;                 //改变它的父级    

        button2[buttonnub].transform.GetChild(0).GetComponent<Text>().text = "" + buttonnub + "";  //给显示序号的SON设值

        button2[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonX, buttonY); //设置坐标
        }
        //找物
        else if(gameManager.gametype == 2)
        {
        // Same layout, but with 100 columns. For nub 205, column 5 gives x = (5 - 1) * 30 + 45 =
        // 165, and row 2 gives y = -75.
        buttonX = ((nub % 100 ) - 1) * 30 + 45;
        buttonY = -((nub / 100 ) * 30 + 15);
        button3[buttonnub] = Instantiate(buttonprefab);                     //实例化第N个按钮

        button3[buttonnub].transform.parent = position3.transform;                 //改变它的父级    

        button3[buttonnub].transform.GetChild(0).GetComponent<Text>().text = "" + buttonnub + "";  //给显示序号的SON设值

        button3[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonX, buttonY); //设置坐标
        }
    }

    //生成中心小按钮
    public void CountCenter(int buttonnub, int buttonmax, int buttonmin)
    {
        thecenternub++;
        if (gameManager.gametype == 1)
        {
        // buttonmin and buttonmax are the two corner cells of one difference. Each is turned into
        // coordinates with the same grid formula that InstanceButton uses.
        int buttonmaxX = ((buttonmax % 32 ) - 1) * 30 + 45;
        int buttonmaxY = -((buttonmax / 32) * 30 + 15);
        int buttonminX = ((buttonmin % 32) - 1) * 30 + 45;
        int buttonminY = -((buttonmin / 32) * 30 + 15);
        // The marker goes at the midpoint of the two corners. Corner differences are multiples of
        // 30, so the integer halving is exact. For min 33 at (45, -45) and max 98 at (75, -105),
        // the marker lands at (60, -75).
        centerX = buttonminX + (buttonmaxX - buttonminX) / 2;
        centerY = buttonminY + (buttonmaxY - buttonminY) / 2;
     
        // One marker is made per picture, under position4 and position5, and both share the index
        // buttonnub.
        buttoncenter1[buttonnub] = Instantiate(buttoncenterprefab);                     //左右的中心小按钮

        buttoncenter1[buttonnub].transform.parent = position4.transform;                 //改变它的父级    

            

        buttoncenter1[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(centerX, centerY); //设置坐标

        buttoncenter2[buttonnub] = Instantiate(buttoncenterprefab);

        buttoncenter2[buttonnub].transform.parent = position5.transform;       

       

        buttoncenter2[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(centerX, centerY); //设置坐标
        }
        else if (gameManager.gametype == 2)
        {
            //找物
        int buttonmaxX = ((buttonmax % 100) - 1) * 30 + 45;
        // Find mode uses the 100-column grid and a single marker under position6.
        int buttonmaxY = -((buttonmax / 100) * 30 + 15);
        int buttonminX = ((buttonmin % 100) - 1) * 30 + 45;
        int buttonminY = -((buttonmin / 100) * 30 + 15);
        centerX = buttonminX + (buttonmaxX - buttonminX) / 2;
        centerY = buttonminY + (buttonmaxY - buttonminY) / 2;
            
        buttoncenter3[buttonnub] = Instantiate(buttoncenterprefab);

        buttoncenter3[buttonnub].transform.parent = position6.transform;

        buttoncenter3[buttonnub].GetComponent<RectTransform>().anchoredPosition = new Vector2(centerX, centerY); //设置坐标
        }

    }

    //猜对后显示绿色按钮
    public void RightShow(int buttonnub)
    {
        Debug.Log("显示找对"+gameManager.gametype);
        // Child 0 of each marker is the found indicator. It is turned on for both pictures in
        // gametype 1, or for the single marker in gametype 2; any other gametype does nothing.
        if (gameManager.gametype == 1)
        {
        //正确后显示左边
        buttoncenter1[buttonnub].transform.GetChild(0).gameObject.SetActive(true);
        //正确后显示右边
        buttoncenter2[buttonnub].transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (gameManager.gametype == 2)
        {
            buttoncenter3[buttonnub].transform.GetChild(0).gameObject.SetActive(true);
        }

    }

    //闪烁提示
    public void TipsShow(int buttonnub)
    {
        Debug.Log("显示提示");
        if (gameManager.gametype == 1)
        {
        // Child 1 is the hint flash. A coroutine turns it off again after 1.5 seconds in gametype
        // 1, or after 3 seconds in gametype 2.
        buttoncenter1[buttonnub].transform.GetChild(1).gameObject.SetActive(true);
        buttoncenter2[buttonnub].transform.GetChild(1).gameObject.SetActive(true);
        StartCoroutine(Tipsshow_different(buttonnub));
        
        }
        else if (gameManager.gametype == 2)
        {
            buttoncenter3[buttonnub].transform.GetChild(1).gameObject.SetActive(true);
            StartCoroutine(Tipsshow_find(buttonnub));
        }
    }

    /// <summary>
    /// Calling TipsShow again on the same index before the wait ends starts a second coroutine.
    /// Whichever coroutine finishes first hides the flash.
    /// </summary>
    IEnumerator Tipsshow_different(int buttonnub)
    {
        yield return new WaitForSeconds(1.5f);
        buttoncenter1[buttonnub].transform.GetChild(1).gameObject.SetActive(false);
        buttoncenter2[buttonnub].transform.GetChild(1).gameObject.SetActive(false);
    }

    IEnumerator Tipsshow_find(int buttonnub)
    {
        yield return new WaitForSeconds(3);
        buttoncenter3[buttonnub].transform.GetChild(1).gameObject.SetActive(false);
    }
}
