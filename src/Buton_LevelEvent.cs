/*
 * Starts a level when its button is clicked. The level number comes from the text of the seventh
 * child.
 */
using UnityEngine;
using UnityEngine.UI;

public class Buton_LevelEvent : MonoBehaviour
{
    private GameManager gameManager;
    private int lv;

    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {

    }

    //点击关卡开始游戏
    public void OnClick()
    {
        // int.Parse throws if that child's label is not a plain integer.
        lv = int.Parse(transform.GetChild(6).GetComponent<Text>().text);
        gameManager.GameStart(lv);
    }
}
