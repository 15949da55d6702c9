/*
 * Plays music and effects through two AudioSources. Music replaces the clip and loops, while
 * effects use PlayOneShot, so they overlap without changing the source's clip. Start begins the
 * home music, so audio_bgm must be set before Start runs.
 */
using UnityEngine;

/// <summary>
/// 背景音乐与音效：音乐源循环播放主页或游戏内音乐，音效源每个音效播放一次
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource audio_bgm;//背景音乐
    public AudioSource audio_effect;//音效
    public AudioClip clip_bgm;//主页音乐
    public AudioClip clip_bgmgame;//游戏内音乐
    public AudioClip clip_find;
    public AudioClip clip_error;
    public AudioClip clip_tips;
    public AudioClip clip_addtime;
    public AudioClip clip_success;
    public AudioClip clip_lose;

    void Start()
    {
        // 音乐默认开启，进游戏即播放主页音乐
        Audio_BGM();
    }

    public void Audio_BGM()
    {
        PlayBGM(clip_bgm);
    }

    public void Audio_BGMGame()
    {
        PlayBGM(clip_bgmgame);
    }

    public void Audio_StopBGM()
    {
        audio_bgm.Stop();
    }

    private void PlayBGM(AudioClip clip)
    {
        // Loop is set on every play, so whichever clip comes next also loops.
        audio_bgm.clip = clip;
        audio_bgm.loop = true;
        audio_bgm.Play();
    }

    public void Audio_Find()
    {
        audio_effect.PlayOneShot(clip_find);
    }

    public void Audio_Error()
    {
        audio_effect.PlayOneShot(clip_error);
    }

    public void Audio_Tips()
    {
        audio_effect.PlayOneShot(clip_tips);
    }

    public void Audio_Addtime()
    {
        audio_effect.PlayOneShot(clip_addtime);
    }

    public void Audio_Success()
    {
        audio_effect.PlayOneShot(clip_success);
    }

    public void Audio_Lose()
    {
        audio_effect.PlayOneShot(clip_lose);
    }
}
