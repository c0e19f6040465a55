/*
 * Plays the collect animation for a purchase. A group of coin sprites flies from one transform to
 * another while each child sprite is pulled into the group's centre, both on TweenActions that
 * ignore time scale.
 */
using UnityEngine;
using UnityEngine.UI;
public class CollectedCoinController : MonoBehaviour
{
    void Awake()
    {
        // Starts hidden so the template stays invisible until an animation activates it.
        gameObject.SetActive(false);
    }

    public void collectedCoinAnimation(Transform coinsTransform, Transform moveFrom, Transform moveTo, float childScale, float childDuration, float parentDuration, bool destroyOnComplete = false)
    {
        TweenAction tween = TweenAction.addTweenAction(coinsTransform.gameObject, (float value) =>
        {
            // Endpoint positions are read on every update, so the flight follows them if they
            // move.
            coinsTransform.position = Vector3.Lerp(moveFrom.position, moveTo.position, value);
        }, new Vector2(0, 1), parentDuration, null);
        tween.ignoreTimeScale(true);
        coinsTransform.gameObject.SetActive(true);
        for (var i = 0; i < coinsTransform.childCount; i++)
        {
            Transform child = coinsTransform.transform.GetChild(i);
            // Declared inside the loop, so each lambda captures its own child and start position.
            var currentLocalPosition = child.localPosition;

            var childTween = TweenAction.addTweenAction(child.gameObject, (float value) =>
            {
                child.localPosition = Vector3.Lerp(currentLocalPosition, new Vector3(0, 0, 0), value);
            }, new Vector2(0, 1), childDuration, null);
            childTween.ignoreTimeScale(true);
        }

        gameObject.SetActive(true);

        if (destroyOnComplete)
        {
            // When asked, the group is destroyed both after parentDuration seconds and when the
            // parent tween finishes, whichever comes first.
            Destroy(coinsTransform.gameObject, parentDuration);
            tween.onFinish += delegate
           {
               Destroy(coinsTransform.gameObject);
           };
        }
    }
}
