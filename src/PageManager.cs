/*
 * Switches UI pages with DOTween: the new page's animation plays forward, the current page's
 * animation rewinds, and the new page becomes current. Start makes MinePage current, so ChangePage
 * relies on Start having run.
 */
using UnityEngine;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Network;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using QuavaVan;


public class  PageManager: Manager {
	public GameObject MinePage;
	private GameObject currentPage { get; set;}

	public void ChangePage(GameObject UIPage){
		UIPage.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayForward();
		currentPage.GetComponent<DG.Tweening.DOTweenAnimation>().DORewind();
		currentPage = UIPage;
	}

	void Start () {
		currentPage = MinePage;
	}
	
	void Update () {
	
	}
}
