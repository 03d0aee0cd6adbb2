/*
 * Draws the game-over countdown as minutes, seconds and hundredths, plus the rebuild countdown as
 * two digits and a two-part sandglass fill. Each label is rewritten only when its value changes.
 * The old* fields start at -1, so the first UpdateTimer writes every label. While the rebuild
 * count is between 1 and 5, each change pulses the sandglass to triple size. It also spins one
 * turn when the count reaches 0. Update does nothing outside gamePlay status.
 */
using UnityEngine;

public class UIGameTimer : MonoBehaviour {

    public UILabel timerM;
    public UILabel timerS;
    public UILabel timerTS;
    public UILabel rebuild;
    public GameObject sandGlass;
    public UISprite sandGlass2T;
    public UISprite sandGlass2B;
    int oldCountDown;
    int oldMinutes;
    int oldSeconds;
    int oldHundredths;
    int rebuildSecond;

    float sandGlassAngle;
    float shineScale = 1;

    // Use this for initialization
    void Start()
    {
        oldMinutes = -1;
        oldSeconds = -1;
        oldHundredths = -1;
        rebuildSecond = -1;

        // Seeded with the current value so no pulse fires on the first frame.
        oldCountDown = Mathf.RoundToInt(GameLogic.rebuildCountDown);

        UpdateTimer();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameLogic.gameStatus != GameStatus.gamePlay)
        {
            return;
        }
        UpdateTimer();

        if (sandGlassAngle > 0)
        {
            // 360 degrees per second, so the spin set at reset lasts one second.
            sandGlassAngle -= Time.deltaTime * 360;
            if (sandGlassAngle < 0)
            {
                sandGlassAngle = 0;
            }
            Vector3 angle = sandGlass.transform.localEulerAngles;
            angle.z = sandGlassAngle;
            sandGlass.transform.localEulerAngles = angle;
        }

        if(shineScale > 1)
        {
            // Shrinks from 3 to 1 at 7.5 per second, about 0.27 s.
            shineScale -= Time.deltaTime * 7.5f;
            if(shineScale < 1)
            {
                shineScale = 1;
            }
            sandGlass.transform.localScale = new Vector3(shineScale, shineScale, 1);
        }
    }

    void UpdateTimer()
    {
        float t = GameLogic.gameOverCountDown;
        if (t < 0)
        {
            t = 0;
        }

        // E.g. 125.5 s gives m = 2 and s = 5.
        int m = (int)t / 60;
        int s = ((int)t) % 60;
        // Hundredths: 12.345 s gives 1234 % 100 = 34, shown as ".34".
        int ts = (int)(t * 100) % 100;

        if (m != oldMinutes)
        {
            oldMinutes = m;
            timerM.text = oldMinutes.ToString("d2");
        }
        if (s != oldSeconds)
        {
            oldSeconds = s;
            timerS.text = ":" + oldSeconds.ToString("d2");
        }
        if (ts != oldHundredths)
        {
            oldHundredths = ts;
            timerTS.text = "." + oldHundredths.ToString("d2");
        }

        int rs = Mathf.RoundToInt(GameLogic.rebuildCountDown);
        if (rs < 0)
        {
            rs = 0;
        }

        if (rs != oldCountDown)
        {
            switch(rs)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    shineScale = 3;
                    break;
            }

            oldCountDown = rs;
        }

        if (rs != rebuildSecond)
        {
            // Requires a positive previous second, so the initial -1 never triggers a spin.
            if (rs == 0 && rebuildSecond > 0)
            {
                sandGlassAngle = 360;
            }
            rebuildSecond = rs;
            rebuild.text = rs.ToString("d2");

            float d = rs / GameLogic.rebuildLevelTime;

            // Top gets 0.7·d and bottom 1 − 0.7·d, so the two always sum to 1; d = 0.5 gives 0.35
            // and 0.65.
            sandGlass2T.fillAmount = d * 0.7f;
            sandGlass2B.fillAmount = 0.7f - d * 0.7f + 0.3f;
        }
    }
}
