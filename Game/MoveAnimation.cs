/*
 * Slides a single UI object in from the right and out to the left, and can restore its recorded
 * start position. OnWithAnimation parks the object at x = 2 * halfScreenWidth, tweens it to x = 0
 * over 0.25 seconds, then broadcasts MoveAnimationOnEnded. Its coroutine only waits one frame.
 */
using System.Collections;
using UnityEngine;

public class MoveAnimation : BaseAnimation
{
    private GameObject parent;
    private Vector3 firstPosition = Vector3.zero;
    public MoveAnimation(GameObject gameObj) : base(gameObj)
    {
        parent = NGUITools.FindInParents<UIPanel>(obj).gameObject;
        firstPosition = gameObj.transform.localPosition;
    }

    public override void On()
    {
        obj.transform.localPosition = firstPosition;
    }

    public override void Off()
    {
        obj.transform.localPosition = new Vector3(2*halfScreenWidth, obj.transform.localPosition.y, obj.transform.localPosition.z);
    }

    public override void OnWithAnimation()
    {
        Off();
        var toPos = obj.transform.localPosition;
        toPos.x = 0;
        // The final true makes NGUI drop the callback after it fires once.
        EventDelegate.Add(MoveObj(obj, toPos, settings.mixAnimationSettings.arrivedCurve, 0.25f).onFinished, () => Messenger.Broadcast("MoveAnimationOnEnded"), true);
    }

    public override void OffWithAnimation()
    {
        var pos = obj.transform.localPosition;
        pos.x = -2 * halfScreenWidth;
        MoveObj(obj, pos, settings.contentSettings.leftCurve, 0.3f);
    }

    public override IEnumerator AnimationRoutine()
    {
        yield return null;
    }
}
