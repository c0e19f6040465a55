/*
 * Plays animations without end. Each StartAnimation entry plays twice, first facing left and then
 * flipped; after that, random RandomAnimation entries play, still alternating direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnlineButtonAnimationSceneController : MonoBehaviour
{
    public OnlineButtonAnimationController[] StartAnimation;
    public OnlineButtonAnimationController[] RandomAnimation;

    int count;

    void Start()
    {
        StartCoroutine(AnimationCoroutine());
    }

    IEnumerator AnimationCoroutine()
    {
        // For example, count 0 plays index 0 facing left, count 1 plays index 0 flipped, and count
        // 2 plays index 1.
        bool Flip = (count % 2 == 1);
        int index = Mathf.FloorToInt(count / 2.0f);

        OnlineButtonAnimationController Animation = null;
        if (index < StartAnimation.Length)
        {
            Animation = StartAnimation[index];
        }
        else
        {
            // RandomAnimation must not be empty once StartAnimation is used up.
            Animation = RandomAnimation[Random.Range(0, RandomAnimation.Length)];
        }

        float duration = Animation.Play(!Flip);

        count++;
        yield return new WaitForSeconds(duration);
        // Starts a fresh coroutine after waiting the returned duration, in place of a loop.
        StartCoroutine(AnimationCoroutine());
    }
}
