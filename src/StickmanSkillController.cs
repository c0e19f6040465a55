/*
 * Repeats an archer's skill use: it waits SkillLoadingTime, then waits until the archer can use
 * its skill and has a living rival, uses the skill, and starts the next round. Archer must be
 * assigned before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StickmanSkillController : MonoBehaviour {

    [NonSerialized]
    public StickmanArcherController Archer;
    public UnityEvent OnSkillReload = new UnityEvent();

    private void Start() {
        OnSkillReload.Invoke();
        StartCoroutine(SybeViaFunc.delayCoroutine(() => {
            StartCoroutine(SkillCoroutine());
        }, Archer.SkillLoadingTime));
    }
    IEnumerator SkillCoroutine() {
        yield return new WaitUntil(() => {
            if (Archer.IsAbleUseSkill()) {
                Archer.updateRival(false);
                if (Archer.rival != null && Archer.rival.archer != null && Archer.rival.archer.alive)
                    return true;
            }
            return false;
        });
        // A dead archer ends the loop and removes this component.
        if (!Archer.alive) {
            Destroy(this);
            yield break;
        }
        Archer.UseSkill();
        OnSkillReload.Invoke();
        StartCoroutine(SybeViaFunc.delayCoroutine(() => {
            StartCoroutine(SkillCoroutine());
        }, Archer.SkillLoadingTime));
    }
}
