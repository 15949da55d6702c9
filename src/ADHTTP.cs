/*
 * Reports ad views and ad closes to the game server. Each call posts a form to theURL plus a fixed
 * path in a coroutine, with the login token as a Bearer header. The callback gets true only when
 * the request succeeded and the JSON reply's code is 200. SetToken has to run first for the posts
 * to carry a token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

/// <summary>
/// 广告记录上报：展示广告（adType 1激励视频 2横幅 3插屏；network 1穿山甲 2优量汇 3百度 4Sigmob 5快手）与关闭广告
/// </summary>
public class ADHTTP : UnitySingleton<ADHTTP>
{
    public string theURL = "https://gameapi.example";//域名
    /// <summary>
    /// Stays unset until SetToken runs; a post made before that sends "Bearer " with nothing after
    /// it.
    /// </summary>
    private string token;//登录token

    private string postaddadvert = "/zhaocha/addadvert";
    private string postcloseadvert = "/zhaocha/closeadvert";

    public void SetToken(string token)
    {
        this.token = token;
    }

    public void AddAdvertToServer(string posId, int adType, int network, Action<bool> callBack)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post["posid"] = posId;
        post["adtype"] = adType.ToString();
        post["network"] = network.ToString();
        StartCoroutine(PostAdvert(postaddadvert, post, callBack));
    }

    public void CloseAdvertToServer(Action<bool> callBack)
    {
        StartCoroutine(PostAdvert(postcloseadvert, new Dictionary<string, string>(), callBack));
    }

    IEnumerator PostAdvert(string url, Dictionary<string, string> post, Action<bool> callBack)
    {
        // UnityWebRequest.Post sends the dictionary as form fields; CloseAdvertToServer sends an
        // empty one.
        UnityWebRequest request = UnityWebRequest.Post(theURL + url, post);
        request.SetRequestHeader("Authorization", "Bearer " + token);

        yield return request.SendWebRequest();

        bool success = false;
        if (request.result == UnityWebRequest.Result.Success)
        {
            Debug.Log("广告记录" + request.downloadHandler.text);
            success = JObject.Parse(request.downloadHandler.text)["code"].ToString() == "200";
        }
        else
        {
            Debug.Log(request.error);
        }
        if (callBack != null)
        {
            callBack(success);
        }
    }
}
