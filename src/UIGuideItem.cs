/*
 * Holds references to a guide item's colliders, icon and entity info.
 */
using UnityEngine;

public class UIGuideItem : MonoBehaviour {

    public GameObject colliderWall;
    public GameObject colliderBody;
    public tk2dSprite icon;
    public UIEntityInfo entityInfo;

    void Start()
    {

    }
}
