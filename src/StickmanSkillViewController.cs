/*
 * Drives a skill charge bar. Each time the archer applies its skill, the bar's fill restarts and
 * grows from 0 to 1 over SkillLoadingTime seconds. When the archer dies, the bar is emptied and
 * this controller is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickmanSkillViewController : MonoBehaviour
{
    public StickmanArcherCharacter Archer;
    public Image TopImage;
    private TweenAction TweenAction;

    void Start()
    {
        // With no skillState entry in anim and no SkillStickmanPrefab, the archer has no skill, so
        // the bar is removed.
        if(Archer.archer.anim[Archer.archer.skillState]==null && Archer.archer.SkillStickmanPrefab == null)
        {
            Destroy(gameObject);
            return;
        }
        SetArcher(Archer);
    }

    public void SetArcher(StickmanArcherCharacter Archer)
    {
        this.Archer = Archer;
        ReCount();
        if (Archer != null)
            Archer.archer.OnApplySkill.AddListener(() =>
            {
                ReCount();
            });
    }

    public void ReCount()
    {
        // Destroying the old tween first keeps only one tween running, even if SetArcher has added
        // more than one listener.
        if (TweenAction != null) Destroy(TweenAction);
        if (Archer != null)
            TweenAction = TweenAction.addTweenAction(
                gameObject,
                (float value) =>
                {
                    SetView(value);
                    if (!Archer.archer.alive) 
                        destroy();
                },
                new Vector2(0, 1),
                Archer.archer.SkillLoadingTime
            );
    }

    void SetView(float normalized)
    {
        TopImage.fillAmount = normalized;
    }

    void destroy()
    {
        TopImage.fillAmount = 0;
        Destroy(this);
        if (TweenAction != null) Destroy(TweenAction);
    }
}
