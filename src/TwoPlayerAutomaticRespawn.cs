/*
 * Keeps one archer alive per child template in a two-player match. Each child is cloned, given a
 * weapon from the owned list, placed at a random spot inside its GenerateArea and respawned two
 * seconds after it dies. Start gathers the templates and the owned weapons; respawn and
 * respawnDelay then handle every spawn. A per-slot counter in stickmanTypes advances, so each
 * respawn uses the next owned weapon. setStickmanMove, called from outside, later sets all living
 * archers moving.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class TwoPlayerAutomaticRespawn : MonoBehaviour {
    /// <summary>
    /// Inactive templates, one per slot; the array index is the childID passed to respawn.
    /// </summary>
    Transform[] childs;
    string[] stickmanResourcesName;
    int[] stickmanTypes;
    public float respawnShieldTime = 3;

    // Use this for initialization
    void Start() {
        childs = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++) {
            childs[i] = transform.GetChild(i);
        }
        stickmanTypes = new int[childs.Length];
        // Owned weapons are listed in a fixed order (0, 4, 2, 1, 5, 3, 6, 7), not in index order,
        // and this list sets the cycle order for respawns.
        var ownedWeapons = new System.Collections.Generic.List<WeaponPref.WeaponProperty>();
        if(WeaponPref.weapons[0].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[0]);
        if(WeaponPref.weapons[4].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[4]);
        if(WeaponPref.weapons[2].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[2]);
        if(WeaponPref.weapons[1].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[1]);
        if(WeaponPref.weapons[5].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[5]);
        if(WeaponPref.weapons[3].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[3]);
        if(WeaponPref.weapons[6].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[6]);
        if(WeaponPref.weapons[7].isTakeOwn()) ownedWeapons.Add(WeaponPref.weapons[7]);
        stickmanResourcesName = ownedWeapons.Select(x => x.resourceName).ToArray();
        var firstWeaponIndex = 0;
        // The loop keeps overwriting, so the start index is the last active weapon in that order,
        // or 0 when none is active.
        for(int i = 0; i < ownedWeapons.Count; i++) {
            if(ownedWeapons[i].isActive()) firstWeaponIndex = i;
        }
        for(int i = 0; i < childs.Length; i++) {
            stickmanTypes[i] = firstWeaponIndex;
            respawn(i, 0, false);
        }
    }

    void respawn(int childID, float delay, bool addShield = false) {
        StartCoroutine(respawnDelay(childID, delay, addShield));
    }

    IEnumerator respawnDelay(int childID, float delay, bool addShield = false) {
        yield return new WaitForSeconds(delay);
        // The weapon name cycles through the list. With 3 owned weapons and a start index of 2,
        // spawns use entries 2, 0, 1, 2 as the counter climbs.
        Transform newStickman = Instantiate(childs[childID], transform, false);
        var stickmanUpdater = newStickman.GetComponentInChildren<StickmanUpdater>(true);
        stickmanUpdater.stickmanName = stickmanResourcesName[stickmanTypes[childID] % stickmanResourcesName.Length];
        stickmanTypes[childID]++;

        var generateArea = newStickman.Find("GenerateArea").GetComponent<RectTransform>();
        var randomPoint = getRandomPosition(generateArea, stickmanUpdater.GetComponent<RectTransform>());

        stickmanUpdater.transform.position = randomPoint;

        if(addShield) {
            stickmanUpdater.onInitialized.AddListener((_) => {
                stickmanUpdater.stickman.addShield(true, false, respawnShieldTime);
            });
        }

        //respawn when died
        newStickman.GetComponentInChildren<DragConsoleController>(true).onDie.AddListener(() => {
            respawn(childID, 2, true);
            GameObject.Destroy(newStickman.gameObject, 3);
        });

        // Every descendant of the new stickman is moved to layer 13 for 0.5 s, then back to its own
        // layer.
        var allChild = SybeViaFunc.getAllChildren(newStickman.gameObject);
        newStickman.gameObject.SetActive(true);
        foreach(var child in allChild)
            StartCoroutine(setLayer(child, 13, .5f));

    }

    IEnumerator setLayer(GameObject obj, int layer, float time) {
        var objLayer = obj.layer;
        if(obj != null)
            obj.layer = layer;
        yield return new WaitForSeconds(time);
        if(obj != null)
            obj.layer = objLayer;
    }

    /// <summary>
    /// Skips archers that are already moving; archers whose character isn't created yet are
    /// included.
    /// </summary>
    public void setStickmanMove() {
        foreach(var stickman in GetComponentsInChildren<StickmanUpdater>(true)) {
            if(stickman.GetComponent<MovableObject>() == null){
                if((stickman.stickman == null || (stickman.stickman.archer.alive))) {
                    stickmanMove(stickman);
                }
            }
        }
    }

    void stickmanMove(StickmanUpdater player) {
        if(player.GetComponent<MovableObject>() != null) return;
        var movable = player.gameObject.AddComponent<MovableObject>();
        // Active archers get a random whole speed from 100 to 139; inactive ones get 120.
        movable.speed = player.gameObject.activeInHierarchy ? Random.Range(100, 140) : 120;
        movable.loopType = iTween.LoopType.pingPong;
        var moveBetweenPanel = player.transform.parent.Find("StickmanMovePoint");
        moveBetweenPanel.position = new Vector3(player.transform.position.x, moveBetweenPanel.position.y, moveBetweenPanel.position.z);
        movable.points = moveBetweenPanel;
    }

    /// <summary>
    /// Bounds are in world space. The x range shrinks by half the archer's width on each side, and
    /// the top drops by the archer's full height. For an area from (0,0) to (100,200) and an archer
    /// 20 by 40, x falls in 10–90 and y in 0–160.
    /// </summary>
    Vector2 getRandomPosition(RectTransform rectTransform, RectTransform archerRectTransform) {
        Vector3 archerHalfArea = archerRectTransform.TransformVector(archerRectTransform.rect.size / 2);
        Vector3 pos1 = rectTransform.TransformPoint(rectTransform.rect.min) + new Vector3(archerHalfArea.x, 0);
        Vector3 pos2 = rectTransform.TransformPoint(rectTransform.rect.max) - new Vector3(archerHalfArea.x, archerHalfArea.y * 2);
        return new Vector2(Random.Range(pos1.x, pos2.x), Random.Range(pos1.y, pos2.y));
    }
}
