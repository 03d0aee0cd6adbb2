/*
 * Plays the intro before gameplay: an object zooms in, holds, then zooms out, driven frame by
 * frame in Update through Progress. Status records which object is playing. When a zoom-out ends,
 * NextStatus moves from the level-number banner to the go object. After the go object, it hides
 * both and starts play through the level manager. Challenge mode and guide levels skip the banner
 * and begin at go.
 */
using UnityEngine;

public class UIGameStart : MonoBehaviour {

    public GameObject levelCount;
    public UISprite textD, textG;
    public UILabel levelText;
    public GameObject go;

    UILevelManager levelManager;

    /// <summary>
    /// Seconds spent in the stay phase; reset on every phase change.
    /// </summary>
    float actTime;

    enum Status
    {
        none,
        levelCount,
        go,
    }

    enum Progress
    {
        none,
        zoomin,
        stay,
        zoomout,
    }

    Status status;
    Progress progress;

    float scale;

    /// <summary>
    /// Object that Update rescales; it must be set before ZoomIn starts.
    /// </summary>
    GameObject scaleTar;

    // Use this for initialization
    void Start () {
        go.SetActive(false);
        levelCount.SetActive(false);
        levelManager = UILevelManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
	    switch(progress)
        {
            case Progress.zoomin:
                // At 4 per second, growing from 0.1 to 1 takes about 0.23 s; overshoot past 1 is
                // snapped back by Stay.
                scale += Time.deltaTime * 4.0f;
                scaleTar.transform.localScale = new Vector3(scale, scale, 1);
                if (scale >= 1.0f)
                {
                    Stay();
                }
                break;

            case Progress.stay:
                actTime += Time.deltaTime;
                // Holds for one second before shrinking.
                if (actTime >= 1.0f)
                {
                    ZoomOut();
                }
                break;

            case Progress.zoomout:
                scale -= Time.deltaTime * 4.0f;
                scaleTar.transform.localScale = new Vector3(scale, scale, 1);
                if (scale <= 0.0f)
                {
                    // Cleared before NextStatus so Update idles unless NextStatus starts another
                    // zoom.
                    progress = Progress.none;
                    NextStatus();
                }
                break;
        }
	}

    void NextStatus()
    {
        switch(status)
        {
            case Status.levelCount:
                ShowGo();
                break;

            case Status.go:
                go.SetActive(false);
                levelCount.SetActive(false);
                // Last stage of the sequence: both objects are hidden and gameplay begins.
                levelManager.GamePlay();
                break;
        }
    }

    public void Show()
    {
        if (GameLogic.gameMode == GameMode.challenge)
        {
            ShowGo();
            return;
        }

        if (GameLogic.isGuideLevel)
        {
            ShowGo();
            return;
        }


        ShowLevelCount();
    }

    void ZoomIn()
    {
        progress = Progress.zoomin;
        scale = 0.1f;
        go.transform.localScale = new Vector3(scale, scale, 1);
        actTime = 0;
    }
    void ZoomOut()
    {
        progress = Progress.zoomout;
        scale = 1;
        go.transform.localScale = new Vector3(scale, scale, 1);
        actTime = 0;
    }
    
    void Stay()
    {
        progress = Progress.stay;
        scale = 1;
        go.transform.localScale = new Vector3(scale, scale, 1);
        actTime = 0;
    }

    void ShowLevelCount()
    {
        go.SetActive(false);
        levelCount.SetActive(true);
        levelText.text = GameLogic.levelID.ToString();

        // Same centering as the result panel: the sprites sit half of the sprite width plus the
        // printed number width on either side.
        var w = (textD.width + levelText.printedSize.x) / 2;
        textD.transform.localPosition = new Vector3(-w, 0);
        textG.transform.localPosition = new Vector3(+w, 0);

        status = Status.levelCount;

        scaleTar = levelCount;
        ZoomIn();
    }

    void ShowGo()
    {
        go.SetActive(true);
        levelCount.SetActive(false);

        status = Status.go;

        scaleTar = go;
        ZoomIn();
    }
}
