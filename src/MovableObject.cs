/*
 * Moves this object along the child transforms of points with iTween. It first travels at speed to
 * the first child, then follows the path through all children using loopType.
 */
using UnityEngine;

public class MovableObject : MonoBehaviour
{
    public float speed = 0;
    public Transform points = null;
    public iTween.LoopType loopType = iTween.LoopType.loop;

    Transform[] childs;

    void Start()
    {
        childs = new Transform[points.childCount];
        for(int i = 0; i < points.childCount; i++)
            childs[i] = points.GetChild(i);

        iTween.MoveTo(gameObject,
                        iTween.Hash(
                            "position", childs[0].position, 
                            "movetopath", false,
                            "speed", speed,
                            "easeType", "linear",
                            "oncomplete", "move"
                        ));
    }

    void move(){
        // The path time is the total length divided by speed. For example, points (0,0), (3,4) and
        // (3,10) give 5 + 6 = 11, so at speed 2 the path takes 5.5 seconds.
        float time = distance(childs)/speed;
        
        iTween.MoveTo(gameObject,
                        iTween.Hash(
                            "path", childs, 
                            "movetopath", false,
                            "time", time,
                            "looptype", loopType,
                            "easeType", "linear",
                            "onupdate", "itweenupdate"
                        ));
    }

    float distance(Transform[] paths){
        float d = 0;
        for(int i = 1; i < paths.Length; i++)
            d += (paths[i].position - paths[i-1].position).magnitude;
        return d;
    }

    /// <summary>
    /// Destroys the running tweens and this component, so the move callback cannot restart motion.
    /// </summary>
    public void stopMove(){
        foreach(var tween in GetComponents<iTween>()){
            Destroy(tween);
        }
        Destroy(this);
    }
}
