/*
 * Marks a failure by drawing a two-line cross over a label. PlaceCross is a coroutine that plays
 * the fail sound and shakes the label. After 0.15 s it places and rotates both sprites, then grows
 * each line's width over 0.1 s, one after the other. The cross hides one second later. Both
 * sprites are reparented under the label on every call.
 */
using UnityEngine;
using System.Collections;

public class CrossController:Singleton<CrossController> {

    /// <summary>
    /// Only indices 0 and 1 are used, so the array needs at least two sprites.
    /// </summary>
    public UISprite[] crossLinesUiSprites;

    void Awake() {
        Hide();
    }

    void Hide() {
        crossLinesUiSprites[0].alpha = crossLinesUiSprites[1].alpha = 0f;
    }

    void PrepareCross(Transform parentTransform) {
        // Cancels the pending Hide from an earlier cross so it cannot blank this new one early.
        CancelInvoke("Hide");
        Hide();
        crossLinesUiSprites[0].transform.SetParent(parentTransform);
        crossLinesUiSprites[1].transform.SetParent(parentTransform);

        crossLinesUiSprites[0].transform.localScale = crossLinesUiSprites[1].transform.localScale = Vector3.one;
        // Zero width lets TweenWidth grow each line from nothing.
        crossLinesUiSprites[0].width = crossLinesUiSprites[1].width = 0;
    }

    void TextShakeAnim(GameObject objToShake) {
        float yPos = objToShake.transform.localPosition.y;
        // Each tween starts in the previous one's onFinished callback, moving x to 25, -25, 10,
        // -10, then 0 at a fixed y. The steps total 0.15 s, which matches PlaceCross's first wait.
        EventDelegate.Add(TweenPosition.Begin(objToShake, 0.025f, new Vector3(25f, yPos, 0f)).onFinished, new EventDelegate.Callback(() => {
            EventDelegate.Add(TweenPosition.Begin(objToShake, 0.05f, new Vector3(-25f, yPos, 0f)).onFinished, new EventDelegate.Callback(() => {
                EventDelegate.Add(TweenPosition.Begin(objToShake, 0.025f, new Vector3(10f, yPos, 0f)).onFinished, new EventDelegate.Callback(() => {
                    EventDelegate.Add(TweenPosition.Begin(objToShake, 0.025f, new Vector3(-10f, yPos, 0f)).onFinished, new EventDelegate.Callback(() => {
                        TweenPosition.Begin(objToShake, 0.025f, new Vector3(0f, yPos, 0f));
                    }), true);
                }), true);
            }), true);
        }), true);
    }

    public IEnumerator PlaceCross (Vector2 startPos,Vector2 centerPos, Vector2 endPos, UILabel uiLabel) {
        PrepareCross(uiLabel.transform);
        MusicController.Instance.PlayFailSound();
        TextShakeAnim(uiLabel.gameObject);
        yield return new WaitForSeconds(0.15f);


        // Example: start (0,0), center (0,30), end (40,0). The center stays (0,30), the distance
        // is 50, the end becomes (50,0), dir is (-50,30), and the angle is about 329°.
        centerPos.x = startPos.x;
        int distance = (int)Vector2.Distance(centerPos, endPos);
        endPos.x = centerPos.x + distance;
        endPos.y = startPos.y;
        Vector2 dir = centerPos - endPos;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180;
        crossLinesUiSprites[0].transform.localPosition = startPos;
        crossLinesUiSprites[0].transform.localRotation = Quaternion.AngleAxis(angle, -Vector3.forward);
        crossLinesUiSprites[1].transform.localPosition = endPos;
        // The second line gets the mirrored angle, about -149° in the example.
        crossLinesUiSprites[1].transform.localRotation = Quaternion.AngleAxis(-angle + 180, -Vector3.forward);

        crossLinesUiSprites[0].alpha = 1f;
        TweenWidth.Begin(crossLinesUiSprites[0], 0.1f, distance);
        yield return new WaitForSeconds(0.1f);

        crossLinesUiSprites[1].alpha = 1f;
        TweenWidth.Begin(crossLinesUiSprites[1], 0.1f, distance);
        yield return new WaitForSeconds(0.1f);

        // Any new PlaceCross call cancels this pending Hide in PrepareCross.
        Invoke("Hide", 1f);
    }

}
