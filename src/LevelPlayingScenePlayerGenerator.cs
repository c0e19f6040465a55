/*
 * Creates the player's archer from a template and replaces it on each revive, notifying listeners
 * along the way. generatePlayer clones playerPrefab beside the template and gives it the current
 * weapon's name. It then links the clone's death to onPlayerDie. When the clone reports that it is
 * initialized, the previous archer's hierarchy and any dead StickmanA archers are destroyed, the
 * new archer is stored, it is shielded unless it is the first, and onPlayerChange fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class LevelPlayingScenePlayerGenerator : MonoBehaviour
{
    public Transform playerPrefab;
    [NonSerialized]
    public StickmanArcherCharacter player;
    public LevelPlayingPowerButton PlayerPower;
    [NonSerialized]
    public Transform playingStickman;

    public Action onPrePlayerChange = () => { };
    public Action<StickmanArcherCharacter> onPlayerChange = (archer) => { };
    public Action<StickmanArcherCharacter> onPlayerDie = (archer) => { };
    private bool firstPlayer = true;

    [NonSerialized]
    public bool playerAlive;

    private void Awake()
    {
        
    }
    public void generatePlayer()
    {
        // Set even when returning early, so a live archer is still marked alive.
        playerAlive = true;
        // Returns while the current archer is alive, so repeated calls never create a duplicate.
        if (player != null && player.archer != null && player.archer.alive)
            return;
        onPrePlayerChange();
        

        var instantiatedPlayer = Instantiate(playerPrefab, playerPrefab.parent, false);
        instantiatedPlayer.SetSiblingIndex(playerPrefab.GetSiblingIndex());
        var controller = instantiatedPlayer.GetComponentInChildren<StickmanUpdater>(true);
        controller.stickmanName = WeaponPref.getCurrentActiveWeapon().resourceName;


        var drag = instantiatedPlayer.GetComponentInChildren<DragConsoleController>(true);
        drag.onDie.AddListener(() => {
            playerAlive = false;
            onPlayerDie(controller.stickman);
        });

        controller.onInitialized.AddListener(stickmanUpdater =>
        {
            if (player != null)
            {
                // Destroys the object two levels above the previous archer, taking its whole
                // spawned hierarchy with it.
                Destroy(player.transform.parent.parent.gameObject);

                foreach (var cont in FindObjectsOfType<StickmanArcherController>())
                    if (cont.alive == false && cont.gameObject.layer == LayerMask.NameToLayer("StickmanA"))
                        Destroy(cont.gameObject);
            }
            
     
            player = controller.stickman;

            // Only archers after the first, meaning revived ones, start with a shield.
            if (!firstPlayer)
                StartCoroutine(addShield(controller.stickman));
            firstPlayer = false;

            onPlayerChange(controller.stickman);
        });

        instantiatedPlayer.gameObject.SetActive(true);
        playingStickman = instantiatedPlayer;

    }

    /// <summary>
    /// Applies the shield four times, spaced 0.1 seconds and one end of frame apart.
    /// </summary>
    IEnumerator addShield(StickmanArcherCharacter archer)
    {
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.addShield(true, true, 5);
    }

    void Start()
    {
        StartCoroutine(SybeViaFunc.endFrameCoroutine(() =>
        {
            generatePlayer();
        }));

       
    }

    /// <summary>
    /// Adds a MovableObject that ping-pongs the archer at speed 120 toward StickmanMovePoint. The
    /// point takes the archer's x.
    /// </summary>
    private void moveStickarcher(StickmanUpdater player)
    {
        var movingObj = player.gameObject.AddComponent<MovableObject>();
        movingObj.speed = 120F;
        movingObj.loopType = iTween.LoopType.pingPong;

        var movePoint = player.transform.parent.Find("StickmanMovePoint");
        movePoint.position = new Vector3(player.transform.position.x, movePoint.position.y, movePoint.position.z);

        movingObj.points = movePoint;
    }
}
