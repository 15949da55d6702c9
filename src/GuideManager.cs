/*
 * Runs two paged guide panels, guide_different and guide_thing, which are hidden on start and
 * shown by their Guide methods. Each panel keeps its own page counter, and paging swaps which
 * child of the panel's second child is active. Closing either panel hides it and starts the
 * GameManager countdown.
 */
using UnityEngine;

public class GuideManager : MonoBehaviour
{
    private GameManager gameManager;
    /// <summary>
    /// 1-based page number, kept within 1 to 4; page n is child n-1 under the panel's second child.
    /// </summary>
    private int guide_different_page = 1;

    private int guide_thing_page = 1;

    public GameObject guide_different;
    public GameObject guide_thing;
    public GameObject closebutton_different;
    public GameObject closebutton_thing;


    // Start is called before the first frame update
    void Start()
    {
        // Needs an object tagged GameManager that has a GameManager component; otherwise this line
        // throws.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        guide_different.SetActive(false);
        guide_thing.SetActive(false);
    }

    private void Update()
    {
        
    }


    /// <summary>
    /// 显示对应的引导界面
    /// </summary>
    public void GuideFindDifferent()
    {
        guide_different.SetActive(true);
    }

    public void GuideFindThing()
    {
        guide_thing.SetActive(true);
    }

    public void CloseGuide_Different()
    {
        guide_different.SetActive(false);
        // The countdown starts only once the guide has been dismissed.
        gameManager.OpenCountDown();
    }

    public void CloseGuide_Thing()
    {
        guide_thing.SetActive(false);
        gameManager.OpenCountDown();
    }

    public void PageUp_different()
    {
        // Going back from page 3 sets the counter to 2, shows child 1 and hides child 2.
        if (guide_different_page > 1)
        { 
            guide_different_page -= 1;
            guide_different.transform.GetChild(1).GetChild(guide_different_page - 1).gameObject.SetActive(true);
            guide_different.transform.GetChild(1).GetChild(guide_different_page).gameObject.SetActive(false);
        }
        else AndroidMgr.ShowAndroidMessage("当前已到第一页");
    }
    public void PageDown_different()
    {
        // Page 4 is the last; reaching it reveals the close button. Going from page 3 to 4 shows
        // child 3 and hides child 2.
        if (guide_different_page < 4)
        {
            guide_different_page += 1;
            if(guide_different_page == 4)
            {
                closebutton_different.SetActive(true);
            }
            guide_different.transform.GetChild(1).GetChild(guide_different_page - 1).gameObject.SetActive(true);
            guide_different.transform.GetChild(1).GetChild(guide_different_page - 2).gameObject.SetActive(false);
        }
        else AndroidMgr.ShowAndroidMessage("当前已到最后一页");
    }

    public void PageUp_thing()
    {
        // Uses the same paging as the different panel, with its own counter.
        if (guide_thing_page > 1)
        {
            guide_thing_page--;
            guide_thing.transform.GetChild(1).GetChild(guide_thing_page - 1).gameObject.SetActive(true);
            guide_thing.transform.GetChild(1).GetChild(guide_thing_page).gameObject.SetActive(false);
        }
        else AndroidMgr.ShowAndroidMessage("当前已到第一页");
    }
    public void PageDown_thing()
    {
        if (guide_thing_page < 4)
        {
            guide_thing_page++;
            // As in PageDown_different, reaching page 4 is what shows this panel's close button.
            if (guide_thing_page == 4)
            {
                closebutton_thing.SetActive(true);
            }
            guide_thing.transform.GetChild(1).GetChild(guide_thing_page - 1).gameObject.SetActive(true);
            guide_thing.transform.GetChild(1).GetChild(guide_thing_page - 2).gameObject.SetActive(false);
        }
        else AndroidMgr.ShowAndroidMessage("当前已到最后一页");
    }
}
