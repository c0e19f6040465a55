/*
 * Exposes the MonoBehaviour lifecycle callbacks as inspector events, so behaviour can be wired in
 * the editor without a script. The two destroy methods let those events remove any object or this
 * object's own GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlankBehaviour : MonoBehaviour {

    public UnityEvent onAwake = new UnityEvent();
    public UnityEvent onStart = new UnityEvent();
    public UnityEvent onEnable = new UnityEvent();
    public UnityEvent onDisable = new UnityEvent();
    public UnityEvent onDestroy = new UnityEvent();

    void Awake()
    {
        onAwake.Invoke();
    }

    void Start()
    {
        onStart.Invoke();
    }

    void OnEnable()
    {
        onEnable.Invoke();
    }

    void OnDisable()
    {
        onDisable.Invoke();
    }

    void OnDestroy()
    {
        onDestroy.Invoke();
    }

    /// <summary>
    /// Unlike DestroyGameObject, this removes whatever object is passed in, such as a single
    /// component.
    /// </summary>
    public void Destroy(Object target)
    {
        Object.Destroy(target);
    }

    public void DestroyGameObject()
    {
        Object.Destroy(gameObject);
    }
}
