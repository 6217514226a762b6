/*
 * Shows a setup overlay on first launch only, until the database reports it is ready. Awake reads
 * a saved flag, and if that flag is empty, Start places the InitViewPanel prefab under this
 * object. From two seconds on, Start then polls SqlConstroller once a second. When isInit becomes
 * true, the flag is saved and the overlay is destroyed, so later launches skip the overlay
 * entirely.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第一次加载的页面
/// </summary>
public class InitViewPanel : MonoBehaviour {
    GameObject initPrafab;
    GameObject initView;
    string initFlag;
    void Awake()
    {
        // This is read in Awake so that Start, which runs later, already has it. Without a saved
        // key the value is empty, which marks a first launch.
        initFlag = PlayerPrefs.GetString(PlayerPrefsEnum.chushihua.ToString());
        Debug.Log(initFlag);
    }
    // Use this for initialization
    void Start ()
    {



        if (string.IsNullOrEmpty(initFlag))
        {
            initPrafab = Resources.Load("View/InitViewPanel") as GameObject;

            initView = Instantiate(initPrafab);
            initView.transform.SetParent(transform);
            RectTransform rect = initView.GetComponent<RectTransform>();
            // With the prefab's anchors, this sizeDelta and a zero local position make the overlay
            // sit over the parent.
            rect.sizeDelta = new Vector2(1, 1);
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;

            // InitSqlView runs first after two seconds and then every second.
            InvokeRepeating("InitSqlView", 2, 1);






        }
        
        

      
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void InitSqlView()
    {

        if (SqlConstroller.Instance.isInit)
        {
            PlayerPrefs.SetString(PlayerPrefsEnum.chushihua.ToString(), "真");
            // Unity's == reports a destroyed object as null, so polls after the first success skip
            // Destroy.
            if (initView != null)
                Destroy(initView.gameObject);

        }
        



    }









}
