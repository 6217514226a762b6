/*
 * Loads an AR activity for one resource id: server lookups list each resource type, and each file
 * is either reused from local storage or downloaded and saved first. Load and Load<T> run one
 * callback chain: GetVuforiaDatAndXml hands the dataset XML name to GetConfigXml, whose local
 * config path goes with the loaded targets into LoadResource, while the video list and MP3 are
 * fetched alongside. LoadVuforiaGameobject gives each target a video panel copied from
 * MainCameraPlan, and ListTbs must hold those panels before LoadResource runs, because
 * LoadAssetBundle indexes it. MainCameraPlan and ImageTargets must be set before a load, and the
 * static lists pass results to other classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using MiniWeChat;
using UnityEngine;
using Vuforia;
using System.Xml;
using System.IO;
using BestHTTP;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
/// <summary>
/// Singleton whose static fields carry the loaded targets, video list and star names to other
/// classes between loads.
/// </summary>
public class LoadActivityController : UnitySingleton<LoadActivityController> {
	/// <summary>
	/// Template cloned once per target by AddVideoPanel; it must contain VideoCamera/VideoPlane for
	/// SetVideoPanelSize.
	/// </summary>
	public static GameObject MainCameraPlan = null;
	/// <summary>
	/// Parent of all targets; its SDCardDataSetLoader, EnterPriseChangeComand and AudioSource
	/// components are used here.
	/// </summary>
	public static GameObject ImageTargets = null;
	public static Transform VideoPlanel = null;
	/// <summary>
	/// Filled by GetMoiveURL in one loop, so entry i here and entry i of resourceMovienameLiaList
	/// describe the same video.
	/// </summary>
	public static List<string> resourceUrlList = new List<string>();
	public static List<string> resourceMovienameLiaList = new List<string>();
	/// <summary>
	/// Filled by LoadResource from StarPhotos model nodes; entry i pairs with entry i of
	/// StarObjNameList.
	/// </summary>
	public static List<string> StarNameList = new List<string>();
	public static List<string> StarObjNameList = new List<string> ();
	/// <summary>
	/// One video panel per target in target order; its index is the TbsCount given to
	/// LoadAssetBundle.
	/// </summary>
	public static List<GameObject> ListTbs = new List<GameObject> ();
	/// <summary>
	/// Key for every server lookup in this class; it is set only by Load and Load&lt;T&gt;.
	/// </summary>
	private string resourceid;
	/// <summary>
	/// Last sizeTeb attribute read by LoadResource, passed on to SetVideoPanelSize.
	/// </summary>
	private string sizeTeb;

	//加载XML和Dat文件
	private string xmlUrl;
	/// <summary>
	/// Overwritten on each pass of the loop in GetVuforiaDatAndXml.
	/// </summary>
	private string dataUrl;
	private string xmlName;
	private string datName;
	/// <summary>
	/// QCAR folder under Util.DataPath that holds the dataset files.
	/// </summary>
	private string dateSavePath;
	static Dictionary<string,int> aaa;
		
	/// <summary>
	/// 展示图片和截取视频
	/// </summary>
	/// <param name="resId">Res identifier.</param>
	public void Load(string resId = null)
	{
		// A null id keeps the previous resourceid, so calling Load() again reloads the same
		// activity.
		if(resId!=null)
		{
			resourceid = resId;	
		}
		ShowLoadingConstroller.Instance.Execute (new Message ("Stop"));
		// Called with no file, name or callback, so this only caches bundles locally for
		// LoadAssetBundle.
		GetAsserBundle();
		// Cleared at once, but refilled only when the dataset loader's callback runs.
		ListTbs.Clear ();

		// Each step starts in the previous step's callback: dataset XML name, then config XML
		// path, then targets, video list and MP3.
		GetVuforiaDatAndXml ((string Xmlname) => {

			GetConfigXml ((string XmlPath) => {
				
				//加载Vuforia推送资源
				LoadVuforiaGameobject (Xmlname, (List<GameObject> TrackableObj) => {
					// The list holds one video panel per target, in target order; LoadAssetBundle
					// puts each model on the panel of its own target.
					ListTbs=TrackableObj;
					LoadResource (TrackableObj, XmlPath);
				});

			//播放视频
				GetMoiveURL(()=>{
					//先提前加载一个视频
				 	UnitySingleton<ChangePlayVideoComand>.GetInstance().ChangeVideoAllInfo (
				 		BookPlayVideo.GetMediaPlayerCtrl (null), 
						(GameObject currenObj)=>{
							// Hides the TypeButton child and the renderer of the object
							// ChangeVideoAllInfo passes back.
							GameObject typeButton=currenObj.transform.FindChild("TypeButton").gameObject;
							typeButton.SetActive(false);
							currenObj.GetComponent<Renderer>().enabled=false;
						});
				 });

				//获取Mp3
				GetMP3((string MP3Path)=>{
					// The coroutine loads the file and sets it as the looping clip on
					// ImageTargets' AudioSource.
					StartCoroutine (LoadMp3Asset (MP3Path));
				});
				
			});
		});	
	}


	/// <summary>
	/// 播放视频
	/// 支持动态加载Monobehaverr
	/// </summary>
	/// <param name="resId">Res identifier.</param>
	public void Load<T>(string resId = null) where T:Component
	{
		if(resId!=null)
		{
			resourceid = resId;	
		}
		ShowLoadingConstroller.Instance.Execute (new Message ("Stop"));
		GetAsserBundle();
		ListTbs.Clear ();

		// Same chain as Load, except targets get a T component, names carry a resourceid suffix
		// and video goes through EnterPriseChangeComand.
		GetVuforiaDatAndXml ((string Xmlname) => {
					
			GetConfigXml ((string XmlPath) => {
				//加载Vuforia推送资源
				LoadVuforiaGameobject<T> (Xmlname, (List<GameObject> TrackableObj) => {
					// The static mode and activation callback are set before ListTbs and
					// LoadResource, so EnterPriseChangeComand sees video mode once targets exist.
					EnterPriseChangeComand.typEnum=SacnModelEnum.Video;
					EnterPriseChangeComand.ActivteImgtarget=actionActivte;
					ListTbs=TrackableObj;
					LoadResource (TrackableObj, XmlPath);
				});
				//播放视频
				GetMoiveURL(()=>{
					// No callback is passed here, so unlike Load this path hides no button or
					// renderer.
					ImageTargets.GetComponent<EnterPriseChangeComand>().ChangeVideoAllInfo (				//先提前加载一个视频
						BookPlayVideo.GetMediaPlayerCtrl (null));
				});
				//获取Mp3
				GetMP3((string MP3Path)=>{
					StartCoroutine (LoadMp3Asset (MP3Path));
				});		
			});
		});	
	}
		
	/// <summary>
	/// Keeps VideoPlanel pointing at whichever target EnterPriseChangeComand last scanned.
	/// </summary>
	private void actionActivte()
	{
		VideoPlanel = EnterPriseChangeComand.CurrentScanTransform;
	}

	/// <summary>
	/// 获取资源的XML配置文件
	/// 并保存在本地;
	/// </summary>
	public void GetConfigXml(Action<string> callBackAction =null)
	{
		// The callback runs once per returned entry, at once for a cached file or after its
		// download.
		UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceid,ResourceType.ConfigXML,(object resdata)=>{
			//解析Json数据
			JsonData jnRootData=LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(resdata));
			for (int i = 0; i < jnRootData.Count; i++) {
				string resourceurl = jnRootData [i] ["resourceurl"].ToString();
				if(!resourceurl.Contains("http://"))
					resourceurl=ServerAPI.Url + resourceurl;
				string Name = Path.GetFileName(resourceurl);
				// The local folder mirrors the URL path after resource, and a file already there
				// is reused, whatever its age.
				string path=Util.DataPath+Util.GetFileEndPath(resourceurl,"resource");//先获取本地路径；
				//判断本地是否有该文件不，有就直接转换为Xml文件，没有就重新下载在转换
				if (File.Exists (path + Name)) {
					callBackAction.Invoke (path+Name);
				} else {
					StartCoroutine (DownLoadXml(resourceurl,path,Name,callBackAction));
				}
			}
		});
			
	}

	IEnumerator DownLoadXml(string xmlUrl,string path,string name,Action<string> Callback)
	{
		//获取Xml数据；
		WWW xml= new WWW (xmlUrl);
		// Yielding the WWW waits until the request has completed.
		yield return xml;
		// A failed request writes nothing, so no empty or wrong file is later treated as cached.
		if (!string.IsNullOrEmpty(xml.error))
			yield break;
		File.WriteAllBytes(path+name,xml.bytes);//保存
		Callback.Invoke(path+name);
	}

	/// <summary>
	/// 获取资源的vuForia的Dat和2件以及保存在本地目录下；
	/// </summary>
	private void GetVuforiaDatAndXml(Action<string> CallBackAction =null)
	{
		// Every dataset file goes into this one QCAR folder.
		dateSavePath=Util.DataPath+"QCAR/";
		//先查找
		UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceid,ResourceType.DAT_XML,(object resData)=>
			{
				//解析ResourceData
				JsonData jdatasData = LitJson.JsonMapper.ToObject (LitJson.JsonMapper.ToJson (resData));
				for (int i = 0; i < jdatasData.Count; i++) {
					JsonData dates = LitJson.JsonMapper.ToObject (LitJson.JsonMapper.ToJson (jdatasData [i]));
					string id = dates ["id"].ToString ();
					string resourceid = dates ["resourceid"].ToString ();
					string type = dates ["type"].ToString ();
					string resourceurl = dates ["resourceurl"].ToString ();
					string updatetime = dates ["updatetime"].ToString ();
					// Drops the last three characters and appends xml or dat, e.g. host/book.dat
					// gives host/book.xml and host/book.dat.
					xmlUrl = resourceurl.Substring (0, resourceurl.Length - 3).Trim () + "xml";
					dataUrl = resourceurl.Substring (0, resourceurl.Length - 3).Trim () + "dat";
					if (!xmlUrl.Contains ("http://"))
						xmlUrl = ServerAPI.Url + xmlUrl;
					if (!dataUrl.Contains ("http://"))
						dataUrl = ServerAPI.Url + dataUrl;
					xmlName = Path.GetFileName (xmlUrl);
					datName = Path.GetFileName (dataUrl);
					// The folder is created before any write into it.
					if (!Directory.Exists (dateSavePath)) {
						Directory.CreateDirectory (dateSavePath);
					}
					//判断本地是否有该XML，如果有直接加载本地，没有就网络下载加载
					if (File.Exists (dateSavePath + xmlName)) {
						CallBackAction.Invoke (xmlName);
					} else {
						StartCoroutine (DownLoadDateXml (dataUrl, xmlUrl, CallBackAction));
					}
				
				}
			});
	}

	/// <summary>
	/// Both files are written after both downloads finish, under the names of these URLs (the
	/// datName and xmlName fields may already belong to a later loop pass); a failed download
	/// writes nothing.
	/// </summary>
	IEnumerator DownLoadDateXml(string dataUrl,string xmlUrl,Action<string> CallBackAction=null)
	{
		//请求下载Xml和Dat
		WWW data=new WWW(dataUrl);
		// The dat is fetched first, then the xml, one after the other.
		yield return data;
		WWW xml=new WWW(xmlUrl);
		yield return xml;
		if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
			yield break;
		
		File.WriteAllBytes (dateSavePath + Path.GetFileName (dataUrl), data.bytes);
		File.WriteAllBytes(dateSavePath+Path.GetFileName (xmlUrl),xml.bytes);
		CallBackAction.Invoke(Path.GetFileName (xmlUrl));
	}

	//加载视频内容
	public void GetMoiveURL(Action action = null)
	{
		// Without an id no request is made and the action does not run.
		if (resourceid == null)
		{
			return;
		}

		UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceid,ResourceType.VIDEO,(object resData)=>
			{
				//先清空子两个图片资源池；
				resourceUrlList.Clear ();
				resourceMovienameLiaList.Clear ();
				JsonData jdatasData=LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(resData));
				for (int i = 0; i < jdatasData.Count; i++) {
					string id = jdatasData [i] ["id"].ToString ();
					string resourceid = jdatasData [i] ["resourceid"].ToString ();
					string resourceurl = jdatasData [i] ["resourceurl"].ToString ();
					if (!resourceurl.Contains ("http://"))
						resourceurl = ServerAPI.Url + resourceurl;
					string resourcename = jdatasData [i] ["resourcename"].ToString ();
					resourceUrlList.Add (resourceurl);
					resourceMovienameLiaList.Add (resourcename);
				}
				//委托网SacnActivityIntiko 传递加载完毕GameObjg
				action.Invoke ();
			});

	}

	//获取该活动的AsserBundle资源路径的集合
	public void GetAsserBundle(string file=null,string name=null,Action<string,string> LoadCallBack = null)
	{	
		// This lookup's result is cast straight to a list of URL strings; the other types go
		// through JSON.
		UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo (resourceid, ResourceType.ASSETBUNDLE, (object resBudl) => {
			//存储bundle的url;
			List<string> bundle = (List<string>)resBudl;
			foreach (string Url in bundle) 
			{
				string Name = Path.GetFileName (Url);//AssetBindle的名字
				string path=Util.DataPath+Util.GetFileEndPath(Url,"resource");//先获取本地路径；
				int pathLenght = Url.Split('/').Length;
				// Replaces the last path segment, e.g. host/a/b/x.unity3d gives
				// host/a/b/StreamingAssets.unity3d.
				string		manifestUrl =  Url.Substring (0, Url.IndexOf(Url.Split('/') [pathLenght - 1])) + "StreamingAssets.unity3d"; 
			
			//保证有且仅有一个StreamingAssets.unity3d中；
				NetworkManagerInstance.SendGetType(manifestUrl,null,(IMessage mesg)=>{
					
					HTTPResponse resp = mesg.Body as HTTPResponse;//服务器文件ByTe[]集合；
					byte[] mapAsset = resp.Data;
					// Saved at the root of Util.DataPath under the name LoadAssetBundle passes to
					// ResourceManagerInstance.Initialize; each response overwrites the same file.
					NetworkManagerInstance.SaveResource(Util.DataPath, "StreamingAssets.unity3d", mapAsset);	
				},(IMessage err)=>{							//下载错误的时候回调的方法；
					Util.LogError(Url+"获取asaetBundle失败 ："+err);
				});
				//如果AssetBundle本地存在直接加载本地 --改成不存在直接网络加载，如果没有就加载本地
				if (File.Exists (path + Name)) {
					// LoadCallBack runs only when both file and name are given.
					if (file != null) {
						if (name != null) {
							LoadCallBack (file, name);
						}

					}
				} else {
					// A missing bundle is downloaded and saved under the same path and name
					// checked above.
					NetworkManagerInstance.SendGetType (Url, null, (IMessage mesg) => {
						HTTPResponse resp = mesg.Body as HTTPResponse;//服务器文件ByTe[]集合；
						byte[] bundleBytes = resp.Data;
						NetworkManagerInstance.SaveResource (path, Name, bundleBytes);
						if (file != null) {
							if (name != null) {				
								LoadCallBack (file, name);
							}
						}
					}, (IMessage err) => {//下载错误的时候回调的方法；
						Util.LogError(Url+"获取asaetBundle失败 ："+err);
					});
				}
		}
		});
	}

	//获取MP3资源的路径，从网上下载
	public void GetMP3(Action<string> CallBack=null)
	{
		UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceid,ResourceType.MP3,(object resMP3)=>{
			JsonData jsonDate=LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(resMP3));
			for(int i=0;i<jsonDate.Count;i++)
			{
				//拼接数据  /fs/down?updataDate=‘sadf’  = ServerAPI.Url/fs/down?updateDate='sadf'
				string resourceUrl=jsonDate[i]["resourceurl"].ToString();
			 if(!resourceUrl.Contains("http://"))
					resourceUrl = ServerAPI.Url + resourceUrl;
				string Name = Path.GetFileName (resourceUrl);//AssetBindle的名字
				string path=Util.DataPath+Util.GetFileEndPath(resourceUrl,"resource");//先获取本地路径；
					//判断本地是否存在，不否，在下载
					if (File.Exists (path + Name)) {
						path=Util.GetRelativePath()+Util.GetFileEndPath(resourceUrl,"resource")+Name;
						CallBack (path);//用回调的方式接受本地路径；
					} else {
						NetworkManagerInstance.SendGetType (resourceUrl, null, (IMessage mesgdata) => {
							HTTPResponse resp = mesgdata.Body as HTTPResponse;//服务器文件ByTe[]集合；
							byte[] mp3Bytes = resp.Data;
							NetworkManagerInstance.SaveResource (path, Name, mp3Bytes);
							// A fresh download reports the same relative form as a cached file.
							path=Util.GetRelativePath()+Util.GetFileEndPath(resourceUrl,"resource")+Name;
							CallBack (path);						
						},(IMessage msg)=>{
							//获取资源路径失败
							Util.LogError(msg);
						});
					}
				
				}
		});	
	}
		

	#region 解析配置和加载资源与AR的对应关系

	//实例化UI与父对象建立关系与显示方式
	private void LoadResource(List<GameObject> TrackbleObj = null, string LocalXmlPath = null)
	{
		// Cleared first, so names from a previous activity do not remain.
		StarNameList.Clear ();
		StarObjNameList.Clear ();
		XmlDocument xmlDoc = XmlManagerInstance.LoadResoucePathXml (LocalXmlPath);
		XmlNode typeNode = XmlManagerInstance.LoadResoucePathXmlByName (xmlDoc, "Root/Type");
		// Only config types 4_1 and 4_2 are handled; any other Root/Type places no models and
		// sizes no panels.
		if (typeNode.InnerText == "4_1" || typeNode.InnerText == "4_2") {
			for (int i = 0; i < TrackbleObj.Count; i++) {
				// The part after the first underscore of the target name picks the node, e.g.
				// Book_3 or Book_3_id both read Root/ImageTarget3.
				XmlNode targetNode = XmlManagerInstance.LoadResoucePathXmlByName (xmlDoc, "Root/ImageTarget" + TrackbleObj [i].name.Split ('_') [1]);
				// Kept in a field; only a target with an Mp4s node passes it on to
				// SetVideoPanelSize.
				sizeTeb = ((XmlElement)targetNode).GetAttribute ("sizeTeb");
				XmlNodeList Itemlist = targetNode.ChildNodes;
				foreach (XmlNode n in Itemlist) {
					//判断是背景音乐，Modle，Musics and Mp4
					if (n.Name == "BackgroundMusic") {
					} else if (n.Name == "Modles") {
						// Each model goes on the panel of this target (ListTbs[i]).
						//nn节点为Name为Modle ,故BundName为Modle
						foreach (XmlNode nn in n.ChildNodes) {
							string BundName = ((XmlElement)nn).GetAttribute ("name");
							//获取AssetBundle中的模型物体，加载到图片的的父节点下
							LoadAssetBundle (nn.InnerText.Trim (), BundName, i);

							//加载朋友圈中的AssetBundle名字
							if (BundName == "StarPhotos") {
								// Each child of a StarPhotos model adds its text and ObjName
								// attribute to the two paired lists.
								foreach (XmlNode nnn in nn	) {
									string starName = nnn.InnerText;
									string starObjName = ((XmlElement)nnn).GetAttribute ("ObjName");
									StarNameList.Add(starName);
									StarObjNameList.Add(starObjName);
								}
							}
						}
					} else if (n.Name == "Musics") {
						foreach (XmlNode nn in n.ChildNodes) {
							string Mp3Name = ((XmlElement)nn).GetAttribute ("name");
							//Mp3存本地，用的时候在加载
						}

					} else if (n.Name == "Mp4s") {
						foreach (XmlNode nn in n.ChildNodes) {
							string MoveName = ((XmlElement)nn).GetAttribute ("name");
						}
						//init VedioCamera
						SetVideoPanelSize (TrackbleObj [i],sizeTeb);
					} else {
					}
				}
			}
		}
	}

	private void LoadVuforiaGameobject(string xmlName,Action<List<GameObject>> CallAction=null)
	{
		// ImageTargets must hold an SDCardDataSetLoader; its callback receives every trackable of
		// the dataset.
		SDCardDataSetLoader sd = ImageTargets.GetComponent<SDCardDataSetLoader> ();
		//返回的是所有Trackble对象集合
		sd.LoadDataSet (xmlName,(IEnumerable<TrackableBehaviour>Tb)=>
			{
				List<GameObject> currentObj = new List<GameObject> ();
				currentObj.Clear ();
				// The target count is handed to ActivityScanView before the targets are set up.
				ActivityScanView.TargetCount = Tb.Count ();
				foreach (TrackableBehaviour item in Tb) {
					//添加ActivityTrackableEventHandler
					item.gameObject.AddComponent<ActivityTrackableEventHandler>();
					//添加TurnOffBehaviour
					item.gameObject.AddComponent<TurnOffBehaviour>();
					//3、设置识别名字,每一个Trackble后面一定需要有下划线，不然不能加载负节点；
					item.gameObject.name = item.TrackableName ;
					//添加父节点
					item.transform.parent = ImageTargets.transform;
					//每个目标下放一个视频面板，返回给LoadResource
					currentObj.Add(AddVideoPanel(item));
				}	
				// Invoked after every target has its panel, so list order is the loader's target
				// order.
				CallAction.Invoke (currentObj);
			});
	}

	/// <summary>
	/// Like the version above, but T replaces ActivityTrackableEventHandler, names get _resourceid
	/// appended and TargetCount is not set.
	/// </summary>
	private void LoadVuforiaGameobject<T>(string xmlName,Action<List<GameObject>> CallAction=null) where T:Component
	{
		SDCardDataSetLoader sd = ImageTargets.GetComponent<SDCardDataSetLoader> ();
		//返回的是所有Trackble对象集合
		sd.LoadDataSet (xmlName,(IEnumerable<TrackableBehaviour>Tb)=>
			{
				List<GameObject> currentObj = new List<GameObject> ();
				currentObj.Clear ();
				foreach (TrackableBehaviour item in Tb) {
					Debug.Log(Tb.LongCount()+" / "+typeof(T).FullName);
					//添加T类型的脚本
					item.gameObject.AddComponent<T>();
					//添加TurnOffBehaviour
					item.gameObject.AddComponent<TurnOffBehaviour>();
					//3、设置识别名字,每一个Trackble后面一定需要有下划线，不然不能加载负节点；
					item.gameObject.name = item.TrackableName +"_"+resourceid;
					//添加父节点
					item.transform.parent = ImageTargets.transform;
					//每个目标下放一个视频面板，返回给LoadResource
					currentObj.Add(AddVideoPanel(item));
				}	
				CallAction.Invoke (currentObj);
			});
	}

	//目标下的视频面板（名字下划线后是目标编号）
	private GameObject AddVideoPanel(TrackableBehaviour item)
	{
		// Each target gets its own copy of MainCameraPlan at a fixed local position, rotation and
		// unit scale.
		GameObject tar = Instantiate(MainCameraPlan);
		tar.transform.parent = item.transform;
		tar.name = "CameVideoPanel_" + item.TrackableName;
		tar.transform.localPosition = new Vector3(0, 0.5440001f, -0.01f);
		tar.transform.localEulerAngles = new Vector3(90, 270, 0);
		tar.transform.localScale = new Vector3(1f, 1f, 1f);
		return tar;
	}

	//Set videoPanelSize
	private void SetVideoPanelSize(GameObject Item, string sizeTeb)
	{
		Transform videoPlanel = Item.transform.FindChild("VideoCamera/VideoPlane").transform;
		// This one resource id has its own fixed layout; every other id uses sizeTeb.
		if (resourceid == "f69dc29b-9a23-4a14-8a66-ee70b0fa8f20") {
			videoPlanel.localPosition = new Vector3(0.01f, 0, 0.54f);
			videoPlanel.localEulerAngles = new Vector3(0, -90, 90);
			videoPlanel.localScale = new Vector3(0.07822232f, 0.2f, 0.044f);
			Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2.3f;
		} else {
			// sizeTeb 1, 2 or 3 picks a preset; any other value, empty included, changes nothing.
			// Each preset's x to z scale ratio is about 1.78, e.g. 0.07 / 0.039375 = 1.778.
			switch (sizeTeb) {
			case "1":
				videoPlanel.localPosition = new Vector3(0.015f, 0, 0.54f);
				videoPlanel.localEulerAngles = new Vector3(0, -90, 90);
				videoPlanel.localScale = new Vector3(0.07556f, 0.2f, 0.0425f);
				Item.transform.FindChild ("VideoCamera").GetComponent<Camera> ().orthographicSize = 2f;
				break;
			case "2":
				videoPlanel.localPosition = new Vector3 (0, 0, 0.54f);
				videoPlanel.localEulerAngles = new Vector3 (0, -90, 90);
				videoPlanel.localScale = new Vector3 (0.103f, 0.2f, 0.058f);
				Item.transform.FindChild ("VideoCamera").GetComponent<Camera> ().orthographicSize = 2.5f;
				break;
			case "3":
				videoPlanel.localPosition = new Vector3 (0, 0, 0.54f);
				videoPlanel.localEulerAngles = new Vector3 (0, -90, 90);
				videoPlanel.localScale = new Vector3 (0.07f, 0.2f, 0.039375f);
				Item.transform.FindChild ("VideoCamera").GetComponent<Camera>().orthographicSize = 2.5f;
				break;
			}
		}
	}



	//加载AssetBundle
	private void LoadAssetBundle (string assetBundName, string assetName, int TbsCount)
	{
		//加载到图片父节点下
		ResourceManagerInstance.Initialize ("StreamingAssets.unity3d", () => {
			// Runs once the manifest is initialized; an empty result is skipped and only objs[0]
			// is used.
			ResourceManagerInstance.LoadPrefab (assetBundName, assetName, (UnityEngine.Object[]objs) => {
				// An empty prefab result is ignored.
				if (objs.Length == 0)
					return;
				// The duplicate check below matches assetName(Clone), the name Instantiate gives
				// when the prefab is named assetName, so repeated loads add one model per name.
				GameObject modelObj = objs[0] as GameObject;
				//找到子节点
				GameObject tbs = ListTbs[TbsCount];
				//如果存在就不在加载了；
				if (tbs.transform.FindChild (assetName + "(Clone)") != null)
					return;
				//修改预制件的父节点和大小
				GameObject model = UnityEngine.Object.Instantiate (modelObj);

				// The model sits under the target's video panel at unit local scale.
				model.transform.parent = tbs.transform;
				model.transform.localScale = new Vector3 (1f,1f,1f);
				//初始都是隐藏的，识别后才会显示；
				model.SetActive (false);
					});
		});
	}

	//返回Mp3国内
	IEnumerator  LoadMp3Asset(string path)
	{
		// The path is the relative one from GetMP3; the yield waits until the file is read.
		WWW www = new WWW (path);
		yield return www;
       // The clip is assigned and set to loop, but nothing here starts playback.
       AudioSource audiSource= ImageTargets.gameObject.GetComponent<AudioSource>();
		audiSource.clip = www.audioClip;
		audiSource.loop = true;
	}



	#endregion 
	
}
