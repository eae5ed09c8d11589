/*
 * Starts booster animations one after another when enabled and, through StopPlay (called from
 * UIMenuPlay.OnDisable), stops them and samples frame 0 to reset their pose.
 */
using System.Collections;
using System.Collections.Generic;
using Dorrimex.Util;
using UnityEngine;

public class Boosters : MonoBehaviour
{
    public List<Animation> BoostAnimations;

    void OnEnable()
    {
        var play = StartCoroutine(StartPlay());
        this.ExecuteDelay(()=> {
            StopCoroutine(play);
        }, 2,true);
    }

    IEnumerator StartPlay()
    {
        for (int i = 0; i < BoostAnimations.Count; i++)
        {
            BoostAnimations[i].Play();
            // The stagger is the clip length divided by the list size, so three 1.5 s clips start
            // 0.5 s apart.
            yield return new WaitForSeconds(BoostAnimations[i].clip.length / BoostAnimations.Count);
        }
    }

    public void StopPlay()
    {
        for (int i = 0; i < BoostAnimations.Count; i++)
        {
            BoostAnimations[i].Stop();
            BoostAnimations[i].clip.SampleAnimation(BoostAnimations[i].gameObject, 0);
        }
    }
}
