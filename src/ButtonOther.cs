/*
 * Handles taps outside any marked spot. Every click asks GameManager to deduct time, with no
 * guard, so each wrong tap costs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOther : MonoBehaviour
{
    private GameManager gameManager;
    //设置一格临时的事件
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

        // Update is called once per frame
    void Update()
    {

    }
    public void OnClick()
    {
        gameManager.DeductTime();
        Debug.Log("点击其他位置");
    }
}
