/*
 * Runs the aiming tutorial step. On enable it freezes the automatic enemy, turns on the player's
 * aiming guide, hides every item spawner and shows the guide popup. It then listens to the
 * player's arrow hits: a hit whose collider sits under a StickmanArcherController completes the
 * step through onGuideCompleted, and any other hit shows the popup again. OnDisable undoes each of
 * these changes, so enabling and disabling this object brackets the whole step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AimingGuideController : MonoBehaviour {
    public Popup aimingGuideView;
    private DragConsoleController player;
    private ItemSpawnController[] itemSpawns;
    private AutomaticSpawnController automaticSpawner;

    /// <summary>
    /// Kept in a field so that RemoveListener gets the same delegate instance that
    /// enablePlayerGuide added.
    /// </summary>
    private UnityAction<float, ArrowController, Collision2D> playerShootAction = (damage, arrow, coll) => { };

    public UnityEvent onGuideCompleted;

    void Awake() {

	}

    void OnEnable() {
        blockAutomaticStickman();
        enablePlayerGuide();
        // The spawners are cached here so that OnDisable reactivates the ones hidden now.
        itemSpawns = FindObjectsOfType<ItemSpawnController>();
        foreach (ItemSpawnController spawn in itemSpawns) {
            spawn.gameObject.SetActive(false);
        }
        aimingGuideView.show();
    }


    private void enablePlayerGuide() {
        player = FindObjectOfType<DragConsoleController>();
        player.showGuide = true;
        // A hit on the enemy ends the guide and unhooks this handler. A miss re-shows the popup so
        // the player can try again.
        playerShootAction = (damage, arrow, coll) => {
            bool isEnemy = coll.collider.GetComponentInParent<StickmanArcherController>() != null;
            if (isEnemy) {
                onGuideCompleted.Invoke();
                disablePlayerGuide();
            } else {
                aimingGuideView.show();
            }
        };
        player.archerCharacter.archer.onArrowHit.AddListener(playerShootAction);
    }

    private void disablePlayerGuide() {
        
        player.showGuide = false;
        player.archerCharacter.archer.onArrowHit.RemoveListener(playerShootAction);
    }

    private void blockAutomaticStickman() {
        automaticSpawner = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawner.setOriginPosition();
        // Only the AutomaticStickmanController component is destroyed, not its game object, so the
        // archer stays in the scene but is no longer driven by it.
        AutomaticStickmanController stickman = automaticSpawner.GetComponentInChildren<AutomaticStickmanController>();
        stickman.archer.archer.idle();
        // idleStickman sets idle again over the next frames, not only on the frame where the
        // component is removed.
        StartCoroutine(idleStickman(stickman.archer.archer));
        Destroy(stickman);
        // Marks the spawner as in guide mode until enableAutomaticStickman clears the flag.
        automaticSpawner.forGuide = true;
        
    }

    // idle enemy
    private IEnumerator idleStickman(StickmanArcherController archer) {
        // Calls idle three times, each about 0.1 seconds plus a frame after the last.
        archer.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.idle();
    }

    
    private void enableAutomaticStickman() {
        automaticSpawner.forGuide = false;

    }

    void OnDisable() {
        enableAutomaticStickman();
        disablePlayerGuide();
        // Unity's overloaded null check also catches a view that has already been destroyed, so
        // hide is called only on a live, active view.
        if (aimingGuideView != null && aimingGuideView.gameObject.activeInHierarchy) {
            aimingGuideView.hide();
        }
        foreach (ItemSpawnController spawn in itemSpawns) {
            // Spawners destroyed while the guide ran compare equal to null and are skipped.
            if(spawn != null) {
                spawn.gameObject.SetActive(true);
            }
        }
    }
}
