/// <summary>
/// p这个是负责异步加载场景的脚本
/// </summary>
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour
{
	public static string sceneName =null;//接受参数，也就是说你要加载哪一个场景
	AsyncOperation asyncc;//异步加载过程
	float progress;//进度

	
	void Start()
	{
		StartCoroutine(Load(sceneName));//协成加载场景
	}
	
	IEnumerator Load(string sceneName)
	{
		// This runs synchronously up to the yield during Start, so asyncc is already set when the
		// first Update reads it.
		asyncc= Application.LoadLevelAsync(sceneName);//异步加载场景
		yield return asyncc;//协成里执行某个程序（并且等待他执行完毕）按照上面代码的意思执行异步加载程序
	}	
	
	void Update()
	{
        // Progress is truncated to a whole percent, e.g. 0.456 becomes 45 and is sent as "45%".
        progress = (int)(asyncc.progress * 100);
        ShowLoadingConstroller.Instance.Execute(new Assets.SelfCreated.Scripts.Framework.Core.Message("Start", progress + "%", string.Empty));
        Debug.Log(progress + "%>>>>>");
	}

}
