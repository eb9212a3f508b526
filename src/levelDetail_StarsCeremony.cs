/*
 * Shows the result after a game: a rating text chosen by the hearts left, then the matching heart
 * animation after 0.7 seconds. When the heart animation ends, either the perfect badge intro plays
 * and then the OK button appears, or the OK button appears at once. Remove plays the outro
 * animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using CoreFramework;

public class levelDetail_StarsCeremony : MonoBehaviour
{
    public Text resultName;
    public frontendButton OKButton;
    public levelDetailScript m_levelDetailScreen;
    public GameObject bonusPointBadge;

    int numHearts;
    string[] resultText = {"THAT WAS CLOSE!", "NOT BAD!", "GOOD JOB!", "AMAZING!"};

    // Use this for initialization
    void Start()
    {
        bonusPointBadge.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void QueueHeartsCeremony(int heartsLeft)
    {
        numHearts = heartsLeft;
        // heartsLeft must be 1 to 4: 3 selects "GOOD JOB!", and 0 or 5 would be out of range.
        resultName.text = resultText[numHearts-1];
        StartCoroutine(ShowHeartsCeremony());
    }

    IEnumerator ShowHeartsCeremony()
    {
        // The loop runs once: it waits, starts the animation (e.g. "LevelDetail_Heart_3") and
        // breaks.
        while (true)
        {
            yield return new WaitForSeconds(0.7f);

            String animName = "LevelDetail_Heart_" + numHearts;
            GetComponent<UnityEngine.Animator>().PlayAnimation(animName, AnimFinished);
            break;
        }
    }

    void AnimFinished()
    {
        // With the perfect badge, the OK button waits for the badge intro to end.
        if(saveDataManager.gameData.sp_stars_data.LevelComplete())
        {
            bonusPointBadge.SetActive(true);
            bonusPointBadge.GetComponent<Animator>().PlayAnimation("LevelDetail_Perfect_Intro", BonusBadgeIntoAnimDone);
        }
        else
        {
            OKButton.gameObject.SetActive(true);
        }
        m_levelDetailScreen.ShowHeadeStarScore();
    }

    public void BonusBadgeIntoAnimDone()
    {
        OKButton.gameObject.SetActive(true);
    }

    public void Remove()
    {
        bonusPointBadge.GetComponent<UnityEngine.Animator>().Play("LevelDetail_Perfect_Outro");
        GetComponent<UnityEngine.Animator>().Play("LevelDetail_Outro");
    }
}
