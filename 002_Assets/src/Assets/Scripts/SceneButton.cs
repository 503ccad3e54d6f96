/*
 * When the touch is released, the scene is selected if the inherited available flag is set;
 * otherwise the controller is asked to buy it.
 */
using UnityEngine;
using MIVEFEN.Ads;

public class SceneButton : LockButton
{
    public SceneSelectController sceneController;
    public Global.SceneType sceneType;
    public Renderer scenePlaceholder;

    public override void OnTouchUp()
    {
        if (available)
            sceneController.SelectScene(this);
        else
            sceneController.BuyScene(this);
    }
}
