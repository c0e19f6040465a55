/*
 * Runs the bomb tutorial step. On enable it freezes the automatic enemy, hides the item spawners
 * and shows the guide view. It then spawns a boom item on the top-sorted canvas, placed above the
 * player's character at the canvas's top edge. When that item fires onExplode, the step completes
 * through onGuideCompleted and the view hides. OnDisable restores the spawner flag and the item
 * spawners.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

public class BoomGuideController : MonoBehaviour {
    public BoomController boomPrefab;
    public Transform boomGuideView;
    private ItemSpawnController[] itemSpawns;
    private AutomaticSpawnController automaticSpawner;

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
        boomGuideView.gameObject.SetActive(true);

        var player = FindObjectOfType<DragConsoleController>();
        // The canvases are sorted ascending by sortingOrder and the last one is taken, so the
        // highest order wins. OrderBy is stable, so among ties the last one found wins.
        var itemCanvas = FindObjectsOfType<Canvas>().OrderBy(canvas => canvas.sortingOrder).LastOrDefault().transform;
        var boomObject = Instantiate(boomPrefab, itemCanvas, false);
        // As first sibling it is drawn behind the canvas's other children.
        boomObject.transform.SetAsFirstSibling();
        boomObject.onExplode.AddListener(() =>
        {
            onGuideCompleted.Invoke();
            boomGuideView.gameObject.SetActive(false);
        });
        // x and z come from the player character. y is the world height of the canvas rect's max
        // corner, so the bomb starts at the top edge, straight above the player.
        boomObject.transform.position = new Vector3(player.archerCharacter.transform.position.x, itemCanvas.TransformPoint(itemCanvas.GetComponent<RectTransform>().rect.max).y, player.archerCharacter.transform.position.z);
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
