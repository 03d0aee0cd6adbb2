/*
 * A guide page made of ordered steps, with one shown at a time. Showing it resets to the first
 * step and publishes its guide type. It also gives the player the matching hand: scissor maps to
 * rock, rock to paper, and paper to scissor. OnStepStop advances the page, and after the last step
 * the level manager hides the guide.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuideSheet : MonoBehaviour {
    [SerializeField]
    public List<GameObject> stepList;

    int stepID = 0;
    [SerializeField]
    public GuideType guideType;

    void Start()
    {
        ShowGuideSheet();
    }

    void OnEnable()
    {
        ShowGuideSheet();
    }

    public void ShowGuideSheet()
    {
        stepID = 0;
        SetStep();

        GameLogic.guideType = guideType;

        switch(guideType)
        {
            case GuideType.scissor:
                UILevelManager.Instance.playerHand.SetHand(HandType.rock);
                break;
            case GuideType.rock:
                UILevelManager.Instance.playerHand.SetHand(HandType.paper);
                break;
            case GuideType.paper:
                UILevelManager.Instance.playerHand.SetHand(HandType.scissor);
                break;
        }
    }

    public void OnStepStop()
    {
        stepID++;
        // E.g. with three steps, the third stop makes stepID 3 and hides the guide.
        if (stepID >= stepList.Count)
        {
            UILevelManager.Instance.HideGuide();
            return;
        }

        SetStep();
    }

    void SetStep()
    {
        for (int i = 0; i < stepList.Count; ++i )
        {
            GameObject step = stepList[i];
            if (i == stepID)
            {
                step.SetActive(true);
                // Steps with no OnShowStep handler are allowed because a receiver is not required.
                step.BroadcastMessage("OnShowStep",SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                step.SetActive(false);
            }
        }
    }
}
