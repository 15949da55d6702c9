/*
 * Flip-book animation for a UI Image. Each frame, Update adds the elapsed time and shows the
 * sprite for the current interval slot, then loops or stops at the end.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FrameAnimtion3D : MonoBehaviour
{
    public Sprite[] animSprite;
    public float playTimeInterval = 0.2f;
    public bool isLoop = true;
    public bool isPlayOnLoad = true;

    private float playTime = 0;
    private bool isPlaying = false;
    private Image animImg;

    void Start()
    {
        animImg = GetComponent<Image>();
        if (isPlayOnLoad)
        {
            isPlaying = true;
        }
    }

    public void Play()
    {
        isPlaying = true;
        playTime = 0;
    }

    public void Stop()
    {
        isPlaying = false;
        playTime = 0;
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        playTime += Time.deltaTime;
        // For example, with an interval of 0.2 and a playTime of 0.65, the index is 3, so the
        // fourth sprite is shown.
        var index = (int)(playTime / playTimeInterval);
        //超过动画长度时: 循环或停止
        if (index >= animSprite.Length)
        {
            if (isLoop)
            {
                // Wrapping subtracts one full cycle, so leftover time carries over. With 5 sprites
                // and a playTime of 1.05, playTime becomes 0.05, and the next frame shows index 0.
                // The sprite is left unchanged on the frame that wraps.
                index -= animSprite.Length;
                playTime -= animSprite.Length * playTimeInterval;
            }
            else
            {
                // A non-looping animation stops with the last sprite still shown. Calling Play
                // restarts it from time zero.
                Stop();
            }
        }
        else
        {
            animImg.sprite = animSprite[index];
        }
    }
}
