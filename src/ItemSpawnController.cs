/*
 * Drops random items along the top edge of this RectTransform at random intervals while play is
 * on. stopAll pauses spawning and stops the physics of every spawned Rigidbody2D; enableAll
 * resumes both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemSpawnController : MonoBehaviour
{
    public float delayFirst = 0f;
    public float delayRangeMin = 0f;
    public float delayRangeMax = 0f;

    public Transform[] items;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        // A negative delayFirst is replaced by a random delay. The field is overwritten, so later
        // enables reuse that value.
        if (delayFirst < 0)
        {
            delayFirst = getDelay();
        }
        
        StartCoroutine(genNewitem(delayFirst));
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Waits while paused, waits the delay, waits again if paused in the meantime, spawns one item,
    /// then starts a new copy of itself with a fresh random delay.
    /// </summary>
    IEnumerator genNewitem(float delay)
    {
        while (!playing)
            yield return null;
        yield return new WaitForSeconds(delay);
        while (!playing)
            yield return null;
        genNewitem(items[Random.Range(0, items.Length)]);
        StartCoroutine(genNewitem(getDelay()));
    }

    private float getDelay()
    {
        return Random.Range(delayRangeMin, delayRangeMax);
    }

    public void genNewItem()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        genNewitem(items[Random.Range(0, items.Length)]);
    }

    private Transform genNewitem(Transform item)
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        // In a scene named with "PlayingScene", no spawn happens while
        // PlayingSceneController.playing is false. This is separate from this component's own
        // playing flag.
        if (scene.name.Contains("PlayingScene") && !PlayingSceneController.playing)
            return null;
        
        RectTransform parentRectTransform = GetComponent<RectTransform>();
        RectTransform itemRectTransform = item.GetComponent<RectTransform>();
        
        Vector2 min = parentRectTransform.TransformPoint(parentRectTransform.rect.min);
        Vector2 max = parentRectTransform.TransformPoint(parentRectTransform.rect.max);
        
        Vector2 itemMin = itemRectTransform.TransformPoint(itemRectTransform.rect.min);
        Vector2 itemMax = itemRectTransform.TransformPoint(itemRectTransform.rect.max);

        var point = itemRectTransform.TransformPoint(new Vector2(0, 0));

        // Picks a random x that keeps the item's left and right edges inside the parent's width.
        // The y puts the item's bottom edge at the parent's top edge, using the prefab's own
        // extents.
        var x = Random.Range(min.x + (point.x - itemMin.x), max.x + (point.x - itemMax.x));

        var y = max.y + (point.y - itemMin.y);

        var spawned = Instantiate(item, transform, false);
        spawned.position = new Vector2(x, y);
        spawned.rotation = Quaternion.identity;
        
        return spawned;
    }

    private bool playing = true;

    public void stopAll()
    {
        playing = false;
        foreach (var rb in GetComponentsInChildren<Rigidbody2D>())
        {
            rb.simulated = false;
        }
    }

    public void enableAll()
    {
        foreach (var rb in GetComponentsInChildren<Rigidbody2D>())
        {
            rb.simulated = true;
        }
        playing = true;
    }
}
