/*
 * Holds the guide pages and pointing hands. ShowGuide activates only the page whose list index
 * equals the ID and restarts it, then shows the box. Hands are hidden whenever a guide is shown or
 * the game starts. ShowHands reveals the hand at GameLogic.guideID unless the guide is complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuideBox : MonoBehaviour 
{
    [SerializeField]
    public List<UIGuideSheet> pages;
    [SerializeField]
    public List<GameObject> hands;

    private void OnGameStart()
    {
        HideHands();
    }

    public void ShowGuide(int guideID)
    {
        HideHands();

        // Null pages are skipped; an ID outside the list leaves every page inactive.
        for (int i = 0; i < pages.Count; ++i )
        {
            UIGuideSheet item = pages[i];
            if (null == item)
            {
                continue;
            }

            if (i == guideID)
            {
                item.gameObject.SetActive(true);
                item.ShowGuideSheet();
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            
        }

        gameObject.SetActive(true);
    }

    public void ShowHands()
    {
        if(GameLogic.isGuideComplete)
        {
            return;
        }

        // Indexed directly by guideID, so it must lie within the hands list.
        var item = hands[GameLogic.guideID];
        if(null != item)
        {
            item.gameObject.SetActive(true);
        }
    }

    public void HideHands()
    {
        for (int i = 0; i < hands.Count; ++i )
        {
            var item = hands[i];
            if (null != item)
            {
                item.SetActive(false);
            }
        }
    }


    public void HideGuide()
    {
        gameObject.SetActive(false);
    }
}
