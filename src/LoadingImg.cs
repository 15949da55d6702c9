using UnityEngine;

/// <summary>
/// Only logs on start; has no other behaviour.
/// </summary>
public class LoadingImg : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("开");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
