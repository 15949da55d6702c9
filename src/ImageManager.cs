/*
 * Downloads level pictures for two game modes, shows them on RawImage slots, saves them as files,
 * and reads those files back on later visits. Loadpng and StartLoadImg split the URL lists held by
 * HttpManager and start one UploadPNG coroutine per picture. UploadPNG shows a picture only when
 * isload is false, then always encodes it to PNG and writes it through PathForFile and
 * SaveNativeFile. ShowNativeTexture reads saved files through GetNativeFile, which falls back to
 * Loadpng with isload false when the read or decode fails, so the download then fills the same
 * slot. Start must run before any of these, since it finds the shared managers.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class ImageManager : MonoBehaviour {
	HttpManager httpManager;
	GameManager gameManager;
	/// <summary>
	/// Holds the path written by the most recent finished download; each UploadPNG overwrites it.
	/// </summary>
	string path;
	string url = "https://api.quickspot.example/headimg/headimg.png";
	public RawImage differentimage1;
	public RawImage differentimage2;
	public RawImage findthingimage;
	public GameObject thingprefab;
	public GameObject thingparent;
	string pathhead_different_android = "/storage/emulated/0/Android/data/com.example.quickspot/FindDifferent/";
	string pathhead_thing_android = "/storage/emulated/0/Android/data/com.example.quickspot/FindThing/";
	/// <summary>
	/// Item images built by ShowNativeTexture; slot k shows picture k+3, and with only 10 slots at
	/// most 10 items fit.
	/// </summary>
	GameObject[] thingimage = new GameObject[10];
	private void Start()
	{
		// Both managers are found on the one object tagged GameManager; every load method below
		// uses them, so Start has to have run first.
		httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

    }
	public void StartLoadImg()
	{
		// Only levels 1 and 2 are fetched here, with isload true and imgtype 0, so pictures are
		// saved but not shown; files are named like c1-1.png or d2-3.png.
		for (int i = 0; i < 2; i++)
		{
			// Drops the first and last character of the list text and splits on commas, so "[a,b]"
			// gives "a" and "b"; UploadPNG cleans each piece further.
			string[] alldifferentimgurl = httpManager.allimgurl_different[i].Substring(1, httpManager.allimgurl_different[i].Length - 2).Split(',');
			for (int j = 0; j < alldifferentimgurl.Length; j++)
			{
				string filename = "c" + (i + 1).ToString() + "-" + (j + 1).ToString() + ".png";
				StartCoroutine(UploadPNG(i + 1, alldifferentimgurl[j], filename, "FindDifferent", 1, true,0));
			}
		}
		for (int i = 0; i < 2; i++)
		{
			string[] allthingimgurl = httpManager.allimgurl_thing[i].Substring(1, httpManager.allimgurl_thing[i].Length - 2).Split(',');
			for (int j = 0; j < allthingimgurl.Length; j++)
			{
				string filename = "d" + (i + 1).ToString() + "-" + (j + 1).ToString() + ".png";
				StartCoroutine(UploadPNG(i + 1, allthingimgurl[j], filename, "FindThing", 2, true,0));
			}
		}
	}
	/// <summary>
	/// lv is 1-based and picks entry lv-1 of the URL list; imgtype 0 fetches every picture of the
	/// level, and any other value fetches only picture imgtype, which must lie within the list.
	/// </summary>
	public void Loadpng(int lv, int gametype,bool isload,int imgtype)
    {
		if(gametype==1)
        {
			string[] alldifferentimgurl = httpManager.allimgurl_different[lv-1].Substring(1, httpManager.allimgurl_different[lv-1].Length - 2).Split(',');
			if (imgtype == 0)
			{
				for (int j = 0; j < alldifferentimgurl.Length; j++)
				{
					string filename = "c" + lv.ToString() + "-" + (j + 1).ToString() + ".jpg";
					Debug.Log("进入图片加载"+filename);
					StartCoroutine(UploadPNG(lv, alldifferentimgurl[j], filename, "FindDifferent", 1, isload,j+1));
				}
			}
			else
			{
				string filename = "c" + lv.ToString() + "-" + imgtype.ToString() + ".jpg";
				StartCoroutine(UploadPNG(lv, alldifferentimgurl[imgtype-1], filename, "FindDifferent", 1, isload, imgtype));
			}
		}
        else
        {
			// Same split as for spot-the-difference, applied to the item list of level lv.
			string[] allthingimgurl = httpManager.allimgurl_thing[lv-1].Substring(1, httpManager.allimgurl_thing[lv - 1].Length - 2).Split(',');
			Debug.Log("加载图片" + imgtype.ToString() + "总" + httpManager.allimgurl_thing[lv - 1]);
			if (imgtype == 0)
			{
				for (int j = 0; j < allthingimgurl.Length; j++)
				{
					string filename =  "d" + lv.ToString() + "-" + (j + 1).ToString() + ".png";
					StartCoroutine(UploadPNG(lv, allthingimgurl[j], filename, "FindThing", 2, isload, j + 1));
				}
			}
			else
            {
				string filename = "d" + lv.ToString() + "-" + imgtype.ToString() + ".png";
				StartCoroutine(UploadPNG(lv, allthingimgurl[imgtype-1], filename, "FindThing", 2, isload, imgtype));
			}
		}
    }
	/// <summary>
	/// Fetches one picture into differentimage1 after removing spaces and the first two characters
	/// of url; the logged indexes are not used.
	/// </summary>
	IEnumerator GetHead(string url)//头像
	{
		url = url.Replace(" ", "");
		int ihead1 = url.IndexOf('h');
		int ihead2 = url.LastIndexOf('g');
		Debug.Log(":::" + ihead1.ToString() + ":::" + ihead2.ToString() + ":::" + url.Length.ToString());
		url = url.Remove(0, 2);
		Debug.Log(url[0].ToString() + ":::" + url[1].ToString() + "加载图片的url" + url);
		WWW www = new WWW(url);
		yield return www;
		if (www.isDone)
		{
			Debug.Log(www.text);
			differentimage1.texture = www.texture;


		}
	}
	IEnumerator UploadPNG(int lv, string url, string fileName, string dic,int gametype,bool isload,int imgtype)
	{
		// Each URL piece loses its spaces, then its first two characters, then every double quote,
		// before the request starts.
		url = url.Replace(" ", "");
		url= url.Remove(0, 2);
		url = url.Replace("\"", "");
		Debug.Log(isload + "加载图片的url" + url);
		WWW www = new WWW(url);
		yield return www;
		// A failed download shows and saves nothing, so a cached picture stays.
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			// Display happens only when isload is false, and imgtype picks the slot. For
			// spot-the-difference, 1 and 2 fill the two pictures, and 2 also calls CloseLoadImg.
			// For find-the-objects, 1 fills the main picture and calls CloseLoadImg, 3 and up fill
			// item slot imgtype-3, and 2 is shown nowhere.
			if(isload==false)
            {
				if(gametype==1)
                {
					switch(imgtype)
                    {
						case 1:
							differentimage1.texture = www.texture;
							break;
						case 2:
							differentimage2.texture = www.texture;
							gameManager.CloseLoadImg(lv);
							Debug.Log("重新加载图片成功显示");
							break;
						default:
							break;
					}
				}
                else
                {
					if(imgtype==1)
                    {
						findthingimage.texture = www.texture;
						Debug.Log("重新加载图片成功显示");
						gameManager.CloseLoadImg(lv);
					}
					else if(imgtype>2)
                    {
						thingimage[imgtype - 3].GetComponent<RawImage>().texture = www.texture;
					}
				}

            }
			Debug.Log(www.text);
			// The texture is re-encoded to PNG and written whether or not it was shown, so a later
			// ShowNativeTexture can read it from disk.
			byte[] bytes = ImageConversion.EncodeToPNG(www.texture);
			path = PathForFile(fileName, dic);
			PlayerPrefs.SetString("path", path);
			SaveNativeFile(bytes, path);
			www.Dispose();
		}
	}
	/// <summary>
	/// Builds folder dic under a platform base and creates it if missing. On iOS it trims five
	/// characters and then the last path step from persistentDataPath and adds Documents, e.g.
	/// /x/App/Documents becomes /x/App/Docu, then /x/App, then /x/App/Documents/dic. On Android it
	/// uses the parent of persistentDataPath, and elsewhere the parent of dataPath.
	/// </summary>
	public string PathForFile(string filename,string dic)//获取绝对路径所有平台通用
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			var path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
			path = path.Substring(0, path.LastIndexOf('/'));
			path = Path.Combine(path, "Documents");
			path = Path.Combine(path, dic);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return Path.Combine(path, filename);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			var path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			path = Path.Combine(path, dic);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return Path.Combine(path, filename);
		}
		else
		{
			var path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			path = Path.Combine(path, dic);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return Path.Combine(path, filename);

		}

	}
	public void SaveNativeFile(byte[] bytes, string path)//保存文件
	{
		Debug.Log("图片保存到本地路径" + path);
		// FileMode.Create replaces any earlier file at path.
		FileStream fileStream = new FileStream(path, FileMode.Create);
		fileStream.Write(bytes, 0, bytes.Length);
		fileStream.Flush();
		fileStream.Close();
	}
	public void ShowImg()
    {

    }
	/// <summary>
	/// Reads cached pictures from the folders UploadPNG saves to; for find-the-objects, thingnub
	/// item images are made from thingprefab under thingparent, using pictures 3 up to thingnub + 2.
	/// </summary>
	public void ShowNativeTexture(int lv,int gametype,int thingnub)//显示文件
	{
        if(gametype==1)
        {
			string path;
			// On Android the fixed folder strings are used instead of PathForFile.
			if (Application.platform == RuntimePlatform.Android)
            {
				path = pathhead_different_android + "c" + lv.ToString() + "-1.jpg";
				differentimage1.texture = GetNativeFile(path, lv, gametype, 1);
				string path2 = pathhead_different_android + "c" + lv.ToString() + "-2.jpg";
				differentimage2.texture = GetNativeFile(path2, lv, gametype, 2);
			}
            else
            {
				path = PathForFile("c" + lv.ToString() + "-1.jpg", "FindDifferent");
				differentimage1.texture = GetNativeFile(path, lv, gametype, 1);
				string path2 = PathForFile("c" + lv.ToString() + "-2.jpg", "FindDifferent");
				differentimage2.texture = GetNativeFile(path2, lv, gametype, 2);
            }


		}
		else if(gametype == 2)
        {
			Debug.Log("找东西物品数量" + thingnub.ToString());
            if (Application.platform == RuntimePlatform.Android)
            {
				string path = pathhead_thing_android + "d" + lv.ToString() + "-1.png";
				findthingimage.texture = GetNativeFile(path, lv, gametype, 1);
				// thingnub must not exceed 10, the size of thingimage; each item is parented under
				// thingparent and takes picture i+3, so item 0 shows d<lv>-3.png.
				for (int i = 0; i < thingnub; i++)
				{
					thingimage[i] = Instantiate(thingprefab);
					thingimage[i].transform.parent = thingparent.transform;
					string path2 = pathhead_thing_android + "d" + lv.ToString() + "-" + (i + 3).ToString() + ".png";
					thingimage[i].GetComponent<RawImage>().texture = GetNativeFile(path2, lv, gametype, i + 3);
				}
			}
            else
            {
				string path = PathForFile("d" + lv.ToString() + "-1.png", "FindThing");
				findthingimage.texture = GetNativeFile(path, lv, gametype, 1);
				for (int i = 0; i < thingnub; i++)
				{
					thingimage[i] = Instantiate(thingprefab);
					thingimage[i].transform.parent = thingparent.transform;
					string path2 = PathForFile("d" + lv.ToString() + "-" + (i + 3).ToString() + ".png", "FindThing");
					thingimage[i].GetComponent<RawImage>().texture = GetNativeFile(path2, lv, gametype, i + 3);
				}
			}


		}
	}
	/// <summary>
	/// Returns null instead of throwing. A missing file makes ReadFile throw, and undecodable bytes
	/// make LoadImage return false; both lead to Loadpng with isload false, which downloads and
	/// shows the picture later. LoadImage resizes the Screen-sized texture to the image's own size,
	/// and CloseLoadImg runs only on success.
	/// </summary>
	public Texture2D GetNativeFile(string path, int lv, int gametype,int imgtype)//获取文件
	{
		Debug.Log("获取地址" + path);
        try
        {
			byte[] bytes = ReadFile(path);
			Texture2D texture = new Texture2D(Screen.width, Screen.height);
			if (!ImageConversion.LoadImage(texture, bytes))
			{
				throw new System.Exception(path);
			}

			gameManager.CloseLoadImg(lv);

			return texture;
		}

		catch (System.Exception)
		{
			Debug.Log(lv.ToString()+"没有图片去加载"+gametype.ToString());
			Loadpng(lv, gametype, false, imgtype);
			return null;
		}

	} 
	/// <summary>
	/// Throws when filePath does not exist, which GetNativeFile relies on to start a download.
	/// </summary>
	public byte[] ReadFile(string filePath)//读取文件
	{
		FileStream fileStream = new FileStream(
			filePath, FileMode.Open, FileAccess.Read);
		fileStream.Seek(0, SeekOrigin.Begin);
		byte[] bytes = new byte[fileStream.Length];
		fileStream.Read(bytes, 0, (int)fileStream.Length);
		fileStream.Close();
		return bytes;
	}
    /// <summary>
    /// Destroys the first nub item objects; the array keeps the destroyed references until
    /// ShowNativeTexture fills the slots again.
    /// </summary>
    public void DestoryThing(int nub)
    {
		for(int i=0;i<nub;i++)
        {
			Destroy(thingimage[i]);
		}
    }
    /// <summary>
    /// nub is a 0-based slot in thingimage; turning on that item's first child marks it.
    /// </summary>
    public void FindThingShow(int nub)
    {
		thingimage[nub].transform.GetChild(0).gameObject.SetActive(true);
	}
}
