/*
 * Records when the scene starts, and on each collision with an object named Target passes the demo
 * web view the seconds elapsed since then and whether this is the first such hit.
 */
using UnityEngine;
using System.Timers;

public class UniWebViewCube : MonoBehaviour  {
	public UniWebDemo	webViewDemo;
    float startTime;
    bool firstHit = true;

    void Start()
    {
        startTime = Time.time;
    }
    void OnCollisionEnter(Collision col)  {
        if (col.gameObject.name == "Target")
        {
            webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
            firstHit = false;
        }	
	}
}
