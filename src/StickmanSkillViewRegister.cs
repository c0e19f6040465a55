/*
 * At start, binds the first StickmanSkillViewController found in the scene to this archer.
 */
using UnityEngine;

public class StickmanSkillViewRegister : MonoBehaviour
{
    public StickmanArcherCharacter Archer;
    // Start is called before the first frame update
    void Start()
    {
        var skillViewController = FindObjectOfType<StickmanSkillViewController>();
        if (skillViewController != null)
            skillViewController.SetArcher(Archer);
    }
}
