/*
 * Keeps a static list of enabled detectors sorted by invokeOrder. On Escape, only the last entry,
 * the one with the highest invokeOrder, fires onEscape.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class EscapeDetector : MonoBehaviour
{
    public static List<EscapeDetector> escapers = new List<EscapeDetector>();
    public UnityEngine.Events.UnityEvent onEscape = new UnityEngine.Events.UnityEvent();

    public int invokeOrder;

    void Start()
    {
        
    }

    void OnEnable()
    {
        escapers.Add(this);
        // OrderBy is stable, so among equal invokeOrder values the one enabled most recently ends
        // up last and wins.
        escapers = escapers.OrderBy((ed) => { return ed.invokeOrder; }).ToList();
    }

    void OnDisable()
    {
        // OnDestroy removes the detector as well, and a second Remove call for a missing item
        // simply returns false.
        escapers.Remove(this);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && escapers[escapers.Count-1] == this)
            onEscape.Invoke();
    }

    void OnDestroy()
    {
        escapers.Remove(this);
    }
}
