/*
 * Helpers for querying and editing Unity scene objects: collecting tagged objects, children,
 * components and ancestors, hit-testing points against colliders and UI rects, copying components,
 * spawning pop-ups under the highest-sorted canvas, dumping loaded assets to a text file, and
 * coroutines that run an action after a delay or at frame end. All members are static and hold no
 * state except a cached engine-version flag that sets the sign of collision velocity. The
 * coroutines only run when passed to a MonoBehaviour's StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System;
using System.IO;

public class SybeViaFunc {

	/// <summary>
	/// Objects inactive in the hierarchy are dropped, and an object is added once for each time
	/// its tag appears in the list.
	/// </summary>
	public static GameObject[] getAllGameObjectbyTags(string[] tags)
	{
		List<GameObject> list = new List<GameObject> ();
		for (int i = 0; i < tags.Length; i++) {
			GameObject[] goarray = GameObject.FindGameObjectsWithTag(tags[i]);
			for (int e = 0; e < goarray.Length; e++) {
				if (goarray[e].activeInHierarchy) {
					list.Add(goarray[e]);
				}
			}
		}
		return list.ToArray ();
	}

	/// <summary>
	/// The point is in world space; InverseTransformPoint moves it into the rect's local space,
	/// where rect is defined.
	/// </summary>
	public static bool pointInRectransform(Vector2 point, RectTransform transform) {
		Vector2 localPoint = transform.InverseTransformPoint(point);
		return transform.rect.Contains(localPoint);
	}

	/// <summary>
	/// Breadth-first walk: the list grows while j scans it, so each appended child is later
	/// expanded in turn. The result holds every descendant but not the root, ordered level by
	/// level.
	/// </summary>
	public static GameObject[] getAllChildren(GameObject gameObject)
	{
		int j = 0;
		List <GameObject> list = new List <GameObject>();
		add (getChildrens (gameObject), list);
		for (; j < list.Count; j++) {
			add (getChildrens (list[j]), list);
		}

		return list.ToArray ();
	}

	/// <summary>
	/// Sorting ascending by sortingOrder and taking the last element picks the highest-sorted
	/// canvas; at least one canvas must exist or the parent lookup fails. Passing false keeps the
	/// prefab's local layout instead of its world position.
	/// </summary>
	public static T InstantiatePopup<T>(string resourceName) where T : UnityEngine.Object
	{
		Canvas parentCanvas = UnityEngine.Object.FindObjectsOfType<Canvas> ().OrderBy (canvas => { return canvas.sortingOrder; }).LastOrDefault ();
		return UnityEngine.Object.Instantiate (Resources.Load<T>(resourceName),parentCanvas.transform,false);
	}

	/// <summary>
	/// Same canvas choice as InstantiatePopup, but the pop-up goes under the first
	/// RectTransformResizeByAds found below that canvas, or the canvas itself when there is none.
	/// </summary>
	public static T InstantiatePopupAdsSize<T> (string resourceName) where T: UnityEngine.Object
	{
		Canvas parentCanvas = UnityEngine.Object.FindObjectsOfType<Canvas> ().OrderBy (canvas => {
			return canvas.sortingOrder;
		}).LastOrDefault ();
		RectTransformResizeByAds parent = parentCanvas.GetComponentInChildren<RectTransformResizeByAds> ();
		return UnityEngine.Object.Instantiate (Resources.Load<T>(resourceName),(parent == null)? parentCanvas.transform : parent.transform,false);
	}

	/// <summary>
	/// With enable false every MonoBehaviour is returned; with true only enabled ones are kept.
	/// </summary>
	public static MonoBehaviour [] getAllScripts(GameObject[] list,bool enable)
	{
		List<MonoBehaviour> result = new List<MonoBehaviour> ();
		foreach (GameObject gameobj in list) {
			MonoBehaviour [] monobehaviors = gameobj.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour monobehavior in monobehaviors) {
				if(!enable || (enable && monobehavior.enabled))
					result.Add (monobehavior);
			}
		}
		return result.ToArray ();
	}

	/// <summary>
	/// Same filtering rule as getAllScripts, applied to 2D colliders.
	/// </summary>
	public static Collider2D [] getAllCollider2D(GameObject[] list,bool enable)
	{
		List<Collider2D> result = new List<Collider2D> ();
		foreach (GameObject gameobj in list) {
			Collider2D [] collider2Ds = gameobj.GetComponents<Collider2D>();
			foreach (Collider2D collider in collider2Ds) {
				if(!enable || (enable && collider.enabled))
					result.Add (collider);
			}
		}
		return result.ToArray ();
	}

	public static void add(GameObject[] objs,List <GameObject> list)
	{
		for(int i = 0;i < objs.Length;i ++)
			list.Add(objs[i]);
	}

	public static GameObject[] getChildrens(GameObject gameObject)
	{
		GameObject[] children = new GameObject[gameObject.transform.childCount];
		for (int e = 0; e < gameObject.transform.childCount; e++) {
			children[e] = gameObject.transform.GetChild(e).gameObject;
		}
		return children;
	}

	public static void removeAllComponent(Transform gameObject,Type type)
	{
		Component [] comps = gameObject.GetComponents (type);
		for (int i = 0; i < comps.Length; i++) {
			// Destroy is deferred to the end of the frame, so the components still answer
			// GetComponents until then.
			Component.Destroy(comps[i]);
		}
	}

	/// <summary>
	/// Every collider is tested with no early exit; the result is true when any one of them
	/// contains the world-space point.
	/// </summary>
	public static bool isColliderOverlapPoint(Transform trans,Vector2 point)
	{
		bool result = false;
		Collider2D [] cols = trans.GetComponents<Collider2D> ();
		foreach (Collider2D col in cols) {
			if(col.OverlapPoint(point))
				result = true;
		}
		return result;
	}

	public static bool isRectOverlapPoint(RectTransform trans,Vector2 point)
	{
		return trans.rect.Contains (trans.InverseTransformPoint (point));
	}

	/// <summary>
	/// Returns the first rect in array order that contains the point, or null when none do.
	/// </summary>
	public static RectTransform getRectOverlapPoint(RectTransform[] trans,Vector2 point)
	{
		foreach (RectTransform tran in trans) {
			if (isRectOverlapPoint (tran, point))
				return tran;
		}
		return null;
	}

	public static Component [] getAllComponents(Transform transform,Type [] types)
	{
		List <Component> result = new List<Component>();
		foreach (Type type in types) {
			Component [] components = transform.GetComponents (type);
			foreach (Component component in components) {
				result.Add (component);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Rigidbodies are switched through simulated and colliders through enabled; other component
	/// types are skipped.
	/// </summary>
	public static void enableRigidBody2D(Component [] components,bool enable)
	{
		foreach (Component component in components) {
			Rigidbody2D rigidbody2d = component as Rigidbody2D;
			Collider2D collider2d = component as Collider2D;

			if (rigidbody2d != null) {
				rigidbody2d.simulated = enable;
			}

			if (collider2d != null) {
				collider2d.enabled = enable;
			}
		}
	}

	/// <summary>
	/// The search starts at the parent, so the transform itself is never matched, and when no
	/// ancestor has the component the input transform comes back instead of null.
	/// </summary>
	public static Transform getParent(Transform transform,Type type)
	{
		Transform current = transform;
		while (current.parent != null) {
			if (current.parent.gameObject.GetComponent (type) != null) {
				return current.parent;
			}
			current = current.parent;
		}
		return transform;
	}

	/// <summary>
	/// The list starts with the transform itself and runs upward; with clampType set, the walk
	/// stops after adding the first ancestor carrying that component.
	/// </summary>
	public static Transform [] getParents(Transform transform,Type clampType = null)
	{
		List <Transform> results = new List<Transform> ();
		Transform current = transform;
		results.Add (current);
		while (current.parent != null) {
			results.Add (current.parent);
			if (clampType != null && current.parent.gameObject.GetComponent (clampType) != null) {
				return results.ToArray ();
			}
			current = current.parent;
		}
		return results.ToArray ();
	}

	/// <summary>
	/// Only public fields found by GetFields are copied, so properties and private serialized
	/// fields keep their defaults on the new component.
	/// </summary>
	public static Component CopyComponent(Component original, GameObject destination)
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach (System.Reflection.FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy;
	}

	/// <summary>
	/// The added component has the original's runtime type, which is T or derives from it, so the
	/// final cast succeeds.
	/// </summary>
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{        
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach (System.Reflection.FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy as T;
	}

	/// <summary>
	/// Tri-state cache: 0 means not yet checked, -1 a version matching one of the listed prefixes,
	/// 1 anything else.
	/// </summary>
	private static int _unityNewVersion = 0;
	public static bool unityNewVersion {
		get{
			if (_unityNewVersion == 0) {
				if (Application.unityVersion.Substring (0, 1).Equals ("4") || 
					Application.unityVersion.Substring (0, 1).Equals ("3") || 
					Application.unityVersion.Substring (0, 3).Equals ("5.5") ||
					Application.unityVersion.Substring (0, 3).Equals ("5.4") || 
					Application.unityVersion.Substring (0, 3).Equals ("5.3") || 
					Application.unityVersion.Substring (0, 3).Equals ("5.2") ||
					Application.unityVersion.Substring (0, 3).Equals ("5.1") || 
					Application.unityVersion.Substring (0, 3).Equals ("5.0"))
					_unityNewVersion = -1;
				else
					_unityNewVersion = 1;
			}
			return _unityNewVersion == 1;
		}
	}

	public static Vector2 collisionVelocity(Collision2D coll)
	{
		// Relative velocity is negated when unityNewVersion is false.
		return (unityNewVersion? 1 : -1) * coll.relativeVelocity;
	}

	public static bool IsDestroyed(GameObject gameObject) {
		// Unity's overloaded == reports a destroyed object as null, while ReferenceEquals sees the
		// managed reference still there; only that combination counts as destroyed, so a plain
		// null returns false.
		return gameObject == null && !ReferenceEquals (gameObject, null);
	}


	public static void showChilds(Transform parent, string[] childs)
	{
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			// A child stays active only when its name exactly matches one of the given names; a
			// null list hides every child.
			child.gameObject.SetActive(UniversalFunc.isExist(child.name,childs));
		}
	}

	public static Canvas uppderCanvas()
	{
		Canvas uppderCanvas = null;
		Canvas[] canvases = GameObject.FindObjectsOfType<Canvas>();
		foreach (Canvas canvas in canvases) {
			// The strict comparison keeps the first canvas found when sortingOrder values tie.
			if (uppderCanvas == null || uppderCanvas.sortingOrder < canvas.sortingOrder)
				uppderCanvas = canvas;
		}
		return uppderCanvas;
	}

	public static void exportResourceName ()
	{

		var path = "D:/hadkf.txt";
		StreamWriter writer = File.CreateText (path);
		// Each section lists the objects currently loaded by the engine, not only assets under
		// Resources.
		write ("All ", writer, Resources.FindObjectsOfTypeAll (typeof(UnityEngine.Object)));
		write ("Textures ", writer, Resources.FindObjectsOfTypeAll (typeof(Texture)));
		write ("AudioClips ", writer, Resources.FindObjectsOfTypeAll (typeof(AudioClip)));
		write ("Meshes ", writer, Resources.FindObjectsOfTypeAll (typeof(Mesh)));
		write ("Materials ", writer, Resources.FindObjectsOfTypeAll (typeof(Material)));
		write ("GameObjects ", writer, Resources.FindObjectsOfTypeAll (typeof(GameObject)));
		write ("Components ", writer, Resources.FindObjectsOfTypeAll (typeof(Component)));
		writer.Close ();
	}

	private static void write (string title, StreamWriter sr, UnityEngine.Object[] list)
	{
		sr.WriteLine ("--------------------" + title + " - " + list.Length + "--------------------");
		for (int i = 0; i < list.Length; i++) {
			// Lines read "index. name_object", the object's ToString output following its name.
			sr.WriteLine (i + ". " + list[i].name + "_" + list[i]);
		}
	}

	public static string getPath(Transform transform)
	{
		
		StringBuilder sb = new StringBuilder();
		// getParents runs from the transform up to the root, so the loop walks it backwards to
		// build the path root first; for Canvas holding Panel the result is "Canvas/Panel" once
		// the trailing slash is dropped.
		Transform[] parent = getParents(transform);
		for(int i = parent.Length - 1; i >= 0; i --)
		{
			sb.Append(parent[i].name + "/");
		}
		if(sb.Length > 1) sb.Remove(sb.Length-1,1);
		return sb.ToString();
	}
		
	private static void updateSameSize(Transform original,Transform newTransform){
		RectTransform oldRect = original.GetComponent<RectTransform>();
		RectTransform newRect = newTransform.GetComponent<RectTransform>();
		// Anchors and offsets are copied only when the original is a RectTransform, and the new
		// transform must then have one too.
		if (oldRect != null) {
			newRect.offsetMax = oldRect.offsetMax;
			newRect.offsetMin = oldRect.offsetMin;
			newRect.anchorMin = oldRect.anchorMin;
			newRect.anchorMax = oldRect.anchorMax;
		}
		newTransform.localPosition = original.localPosition;
		newTransform.localRotation = original.localRotation;
		newTransform.localScale = original.localScale;
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so while StopTimeRegister holds timeScale at 0 the action
	/// never fires; delayCoroutineRealtime still does.
	/// </summary>
	public static IEnumerator delayCoroutine(Action action,float delay)
	{
		yield return new WaitForSeconds (delay);
		action.Invoke ();
	}

	public static IEnumerator delayCoroutineRealtime(Action action,float delay)
	{
		yield return new WaitForSecondsRealtime (delay);
		action.Invoke ();
	}

	public static IEnumerator endFrameCoroutine(Action action)
	{
		yield return new WaitForEndOfFrame ();
		action.Invoke ();
	}
}
