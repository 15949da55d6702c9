/*
 * Scales the background sprite uniformly so its height matches CameraController.cameraHeightSize.
 * For example, a sprite 10 units tall with a height of 20 gets a scale of 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGController : MonoBehaviour
{
    public SpriteRenderer bg;

    void Start()
    {
        float orgSize = bg.sprite.bounds.size.y;
        float orgSizeScale = CameraController.cameraHeightSize / orgSize;
        bg.transform.localScale = new Vector3(orgSizeScale, orgSizeScale, 1);
    }
}
