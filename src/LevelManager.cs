/*
 * Draws the level-select grids of the two game modes from the star scores and progress held by
 * HttpManager. Both modes page through levels 25 at a time: page_different and page_thing pick the
 * page, and PageUp and PageDown set them and redraw. UpdateStar writes a new score and unlock step
 * into HttpManager before redrawing the current page. On each button, children 0 to 5 show the
 * star count, child 6 holds the level number, and child 7 is shown for unplayed levels and then
 * hidden again on the next level to play. The StartUpdateLevel methods apply the same star rules
 * over whole arrays of 100 and 150 buttons instead of one page.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
	/// <summary>
	/// These sizes bound the StartUpdateLevel loops: 100 levels for spot-the-difference and 150 for
	/// find-the-objects.
	/// </summary>
	GameObject[] button_level_finddifferent = new GameObject[100];
	GameObject[] button_level_findthing = new GameObject[150];
	private GameManager gamemanager;
	private HttpManager httpManager;
	public GameObject button_differentlevel_all;
	public GameObject button_thing_all;
	public GameObject button_level_finddifferent_prefab;
	public GameObject button_level_findthing_prefab;
	/// <summary>
	/// Pages are 1-based, so page 1 covers levels 1 to 25.
	/// </summary>
	int page_different = 1;
	int page_thing = 1;
	private void Awake()
	{
	}
	void Start()
    {
		// Both references come from the object tagged GameManager, and every method below needs
		// them.
		gamemanager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();

	}
    /// <summary>
    /// The caller passes the target page; type 2 selects find-the-objects and any other value
    /// selects spot-the-difference.
    /// </summary>
    public void PageUp(int page,int type)
    {
		if(type==2)
        {
			page_thing = page;
			UpdateLevel_Thing();
		}
        else
        {
			page_different = page;
			UpdateLevel_different();
		}


    }
	/// <summary>
	/// Same as PageUp: it stores the page it is given and redraws.
	/// </summary>
	public void PageDown(int page, int type)
	{
		if (type == 2)
		{
			page_thing = page;
			UpdateLevel_Thing();
		}
		else
		{
			page_different = page;
			UpdateLevel_different();
		}

	}
	public void UpdateStar(int lv,int score)
    {
		// lv arrives 1-based and is shifted to an array index.
		lv--;
		Debug.Log("更新"+lv.ToString()+":::"+score.ToString()+":::"+gamemanager.gametype.ToString());
		// The mode comes from GameManager; values other than 1 and 2 change nothing.
		if(gamemanager.gametype==1)
        {
			// The new score replaces the stored one outright, even when it is lower.
			httpManager.starlv_different[lv] = score;
			// The progress counter advances by one only when the finished level is at or past it.
			// With currentlv 4, finishing level 5 (index 4) makes it 5, while replaying level 2
			// leaves it at 4 and only updates the score.
			if (lv>=httpManager.currentlv_different)
			{
				httpManager.currentlv_different++;

			}


			UpdateLevel_different();
		}
		else if(gamemanager.gametype==2)
        {
			httpManager.starlv_thing[lv] = score;
			if (lv >= httpManager.currentlv_thing)
			{
				httpManager.currentlv_thing++;
			}
			UpdateLevel_Thing();
		}
	}
	public void UpdateLevel_different()
	{
		Debug.Log("页数" + page_different.ToString());
		// Buttons are the first 25 children of button_differentlevel_all; child i shows level
		// (page-1)*25+i+1, so page 3 with i 0 is level 51 at index 50. The star array must hold at
		// least page*25 entries.
		for (int i = 0; i < 25; i++)////找不同
		{
			int getstar = httpManager.starlv_different[(page_different - 1) * 25 + i];
			// Star counts 0 to 3 set each button in full, and any other value leaves the button as
			// it was. One star lights children 0, 1, 2 and 5, two stars add 4, and three add 3 as
			// well; zero hides all six and shows child 7.
			switch (getstar)
			{
				case 0:
					button_differentlevel_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(false);
					// Child 6 carries a Text with the 1-based level number, written for every star
					// count from 0 to 3.
					button_differentlevel_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_different - 1) * 25 + i + 1).ToString();
					button_differentlevel_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(true);
					break;
				case 1:
					button_differentlevel_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_different - 1) * 25 + i + 1).ToString();
					button_differentlevel_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				case 2:
					button_differentlevel_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_differentlevel_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_different - 1) * 25 + i + 1).ToString();
					button_differentlevel_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				case 3:
					button_differentlevel_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_differentlevel_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_different - 1) * 25 + i + 1).ToString();
					button_differentlevel_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				default:
					break;

			}
		}
		// When the next level to play falls on this page, child 7 of its button is hidden; e.g.
		// page 2 with currentlv 30 hides it on child 5.
		if ((page_different - 1) * 25 <= httpManager.currentlv_different && httpManager.currentlv_different < page_different * 25)
        {

			Debug.Log("在里面" + (httpManager.currentlv_different-((page_different-1)*25)).ToString());
			button_differentlevel_all.transform.GetChild(httpManager.currentlv_different - ((page_different - 1) * 25)).GetChild(7).gameObject.SetActive(false);
		}else if(httpManager.currentlv_different==0&&page_different==1)
        {
			button_differentlevel_all.transform.GetChild(0).GetChild(7).gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Draws the find-the-objects grid the same way as UpdateLevel_different, using
	/// button_thing_all, starlv_thing, page_thing and currentlv_thing.
	/// </summary>
	public void UpdateLevel_Thing()
    {

		for (int i = 0; i < 25; i++)////找东西
		{
			// The index works as in the other grid: (page_thing-1)*25+i, so starlv_thing must hold
			// at least page_thing*25 entries.
			int getstar = httpManager.starlv_thing[((page_thing-1) * 25) + i];
			// One star lights children 0, 1, 2 and 5, two add 4, three add 3; zero hides them and
			// shows child 7, and other values leave the button untouched.
			switch (getstar)
			{
				case 0:
					button_thing_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_thing - 1) * 25 + i + 1).ToString();
					button_thing_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(true);
					break;
				case 1:
					button_thing_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_thing - 1) * 25 + i + 1).ToString();
					button_thing_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				case 2:
					button_thing_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
					button_thing_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_thing - 1) * 25 + i + 1).ToString();
					button_thing_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				case 3:
					button_thing_all.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(5).gameObject.SetActive(true);
					button_thing_all.transform.GetChild(i).GetChild(6).GetComponent<Text>().text = ((page_thing - 1) * 25 + i + 1).ToString();
					button_thing_all.transform.GetChild(i).GetChild(7).gameObject.SetActive(false);
					break;
				default:
					break;

			}
		}
		// Hides child 7 on the next level to play when it lies on this page, as in the other grid.
		if ((page_thing - 1) * 25 <= httpManager.currentlv_thing && httpManager.currentlv_thing < page_thing * 25)
		{

			Debug.Log("在里面" + (httpManager.currentlv_thing - ((page_thing - 1) * 25)).ToString());
			button_thing_all.transform.GetChild(httpManager.currentlv_thing- ((page_thing - 1) * 25)).GetChild(7).gameObject.SetActive(false);
		}
		else if (httpManager.currentlv_thing == 0 && page_thing == 1)
		{
			button_thing_all.transform.GetChild(0).GetChild(7).gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Applies star counts to every entry of button_level_finddifferent rather than to one page.
	/// Unlike the paged version, it has no case for 0 stars and never writes the level text, so
	/// buttons with no stars keep whatever state they already had.
	/// </summary>
	public void StartUpdateLevel_Different()////初始化找不同
    {
		for (int i = 0; i < 100; i++)////找不同
		{
			// Star values outside 1 to 3 fall through to default and leave the button unchanged.
			switch (httpManager.starlv_different[i])
			{
				case 1:
            		button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(false);
            		button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(false);
					button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				case 2:
            		button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(false);
            		button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				case 3:
            		button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(true);
            		button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				default:
					break;



			}

		}
		// currentlv_different is used directly as an index, so it must be below 100.
		button_level_finddifferent[httpManager.currentlv_different].transform.GetChild(7).gameObject.SetActive(false);

	}
	/// <summary>
	/// Does the same as StartUpdateLevel_Different over the 150 find-the-objects buttons and
	/// starlv_thing.
	/// </summary>
	public void StartUpdateLevel_Thing()////初始化找东西
	{

		for (int i = 0; i < 150; i++)////找东西
		{
			// As in the other mode, only 1, 2 or 3 stars change the button, and child 6 is never
			// touched here.
			switch (httpManager.starlv_thing[i])
			{
				case 1:
					button_level_findthing[i].transform.GetChild(0).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(2).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(3).gameObject.SetActive(false);
					button_level_findthing[i].transform.GetChild(4).gameObject.SetActive(false);
					button_level_findthing[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				case 2:
					button_level_findthing[i].transform.GetChild(0).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(2).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(3).gameObject.SetActive(false);
					button_level_findthing[i].transform.GetChild(4).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				case 3:
					button_level_findthing[i].transform.GetChild(0).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(1).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(2).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(3).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(4).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(5).gameObject.SetActive(true);
					button_level_findthing[i].transform.GetChild(7).gameObject.SetActive(false);
					break;
				default:
					break;



			}

		}
		// currentlv_thing must be below 150 to index the array.
		button_level_findthing[httpManager.currentlv_thing].transform.GetChild(7).gameObject.SetActive(false);
	}
}
