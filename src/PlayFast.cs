/*
 * Fills a static table of five video file names and loads the one at index 2 into a
 * MediaPlayerCtrl, finding one in the scene if none is assigned. Each frame, the visible active
 * player is played or paused.
 */
using UnityEngine;

public class PlayFast : MonoBehaviour
{

    public MediaPlayerCtrl media;
    private bool Paues = true;
    public static string[] meUrl = new string[5];
    /// <summary>
    /// Awake runs before Start, so the names are set when Start reads them.
    /// </summary>
    void Awake()
    {
        meUrl[1] = "MV.mp4";
        meUrl[0] = "Pre.mp4";
        meUrl[2] = "End.mp4";
        meUrl[3] = "EasyMovieTexture.mp4";
        meUrl[4] = "ed_1024_512kb.mp4";
    }
    // Use this for initialization
    void Start()
    {
        if (media == null)
            media = GameObject.FindObjectOfType<MediaPlayerCtrl>();
        media.m_strFileName = setUrl(2);
        media.Load(media.m_strFileName);
    }

    public string setUrl(int index)
    {
        Debug.Log(meUrl[index]);
        return meUrl[index];
    }

    // Update is called once per frame
    void Update()
    {
        // While Paues is true, a visible, active player gets Play every frame. A disabled renderer
        // pauses it.
        if (media.GetComponent<Renderer>().enabled && media.gameObject.activeSelf)
        {
            if (Paues)
            {
                media.Play();
            }
            else
            {
                media.Pause();
            }
        }
        else
            if (!media.GetComponent<Renderer>().enabled)
            {
                media.Pause();
            }
    }
  
}
