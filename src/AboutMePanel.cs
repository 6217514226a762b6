using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts;
using QuavaVan;

/// <summary>
/// 关于我的界面
/// </summary>
public class AboutMePanel : View 
{
	public Text version;

	/// <summary>
	/// 关于我的界面返回设置界面
	/// </summary>
	public void ReturenSetView()
	{
		ContextManager.Instance.Pop();
	}

	/// <summary>
	/// 关于我的界面关于合作
	/// </summary>
	public void CooperationPanelView()
	{
		ContextManager.Instance.Push(CooperationPanelViewContext.Instance);
	}

	/// <summary>
	/// 关于我的界面关于免责声明
	/// </summary>
	public void DisclaimerPanelView()
	{
		ContextManager.Instance.Push(DisclaimerPanelViewContext.Instance);
	}

	// Use this for initialization
	void Start ()
	{
        // The version shown here is typed by hand and must match the version sent in the update
        // check.
        version.text = "V1.0.8";
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
