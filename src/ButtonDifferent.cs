/*
 * Marker for a found spot. Start hides its first two children. The first click parses the number
 * from the third child's label and awards points once through GameManager.AddScore. After that,
 * isClick stays true, so further clicks never score again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDifferent : MonoBehaviour
{
    private GameManager gameManager;
    public int thisbuttonNub;
    public bool isClick;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick()
    {
        if (!isClick)
        {
            isClick = true;
            thisbuttonNub = int.Parse(transform.GetChild(2).GetComponent<Text>().text);
            Debug.Log("找对"+thisbuttonNub);
            gameManager.AddScore();
        }
    }
}
