/*
 * Runs the item tutorial step. On enable it freezes the automatic enemy, hides the item spawners,
 * shows the guide view and listens to the player's onShootable event. The step completes through
 * onGuideCompleted on a shootable event that arrives while the guide view is inactive, so the view
 * has to be closed first. OnDisable unhooks the listener and restores the spawner flag and the
 * item spawners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SuperDamageGuideController : MonoBehaviour {
    public RectTransformTouch closeTouch;
    private ItemSpawnController[] itemSpawns;
    private DragConsoleController player;
    private AutomaticSpawnController automaticSpawner;

    public Transform superDamageGuideView;

    private UnityAction itemTouched = () => {};
    /// <summary>
    /// Kept in a field so that OnDisable removes the same delegate that OnEnable added.
    /// </summary>
    private UnityAction <float, float, Vector3> playerShootAction = (float force, float angle, Vector3 dest) => { };

    public UnityEvent onGuideCompleted;

    // Use this for initialization
    void Start () {
		
	}

    void OnEnable()
    {
        blockAutomaticStickman();
        itemSpawns = FindObjectsOfType<ItemSpawnController>();
        foreach (ItemSpawnController spawn in itemSpawns)
        {
            spawn.gameObject.SetActive(false);
        }
        player = FindObjectOfType<DragConsoleController>();
        playerShootAction = (force, angle, dest) =>
        {
            // Events that arrive while the view is showing are ignored. Once it is hidden, every
            // later shootable event fires onGuideCompleted until OnDisable removes the listener.
            if (!superDamageGuideView.gameObject.activeInHierarchy)
            {
                onGuideCompleted.Invoke();
            }
        };
        player.onShootable.AddListener(playerShootAction);
        superDamageGuideView.gameObject.SetActive(true);
    }
    IEnumerator workUntil(Func<bool> condition)
    {
        while (!condition())
        {
            yield return new WaitForSeconds(0.1f);
        }
    }
    private void enablePlayerGuide()
    {

    }

    private void disablePlayerGuide()
    {

    }

    private void blockAutomaticStickman()
    {
        automaticSpawner = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawner.setOriginPosition();
        // Removes only the enemy's AutomaticStickmanController component; its game object remains.
        Destroy(automaticSpawner.GetComponentInChildren<AutomaticStickmanController>());
        automaticSpawner.forGuide = true;

    }

    private void enableAutomaticStickman()
    {
        automaticSpawner.forGuide = false;

    }

    void OnDisable()
    {
        // Relies on player having been set by OnEnable.
        player.onShootable.RemoveListener(playerShootAction);

        enableAutomaticStickman();
        foreach (ItemSpawnController spawn in itemSpawns)
        {
            if (spawn != null)
            {
                spawn.gameObject.SetActive(true);
            }
        }
    }
}
