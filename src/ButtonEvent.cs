/*
 * Handles a tap on one grid cell. It reads the cell number from the first child's label, which
 * InstanceButton sets to the array index, and passes it to GameManager.JudgeButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEvent : MonoBehaviour
{
    private GameManager gameManager;
    private int buttonnub;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    public void OnClick()
    {
        buttonnub = int.Parse(transform.GetChild(0).GetComponent<Text>().text);
        Debug.Log("点击" + buttonnub);
        gameManager.JudgeButton(buttonnub);
    }
}
