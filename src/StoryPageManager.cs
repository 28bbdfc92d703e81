/*
 * Plays the two-part story animation, then loads the Babies scene. Init hides and disables the
 * skip button; after loading is removed, one coroutine plays story 1 then story 2 with their voice
 * lines, and another scales the skip button in after skipOutTime. Both a skip tap and the end of
 * story 2 go through OnClickSkip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class StoryPageManager : GamePageManager
{
    public Button skipBtn;
    public float skipOutTime;
    public Transform story1Trans;
    public Transform story2Trans;
    public float story1Time;
    public float story2Time;

    protected override void Init()
    {
        this.skipBtn.enabled = false;
        this.skipBtn.transform.localScale = Vector3.zero;
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_animation");
        StartCoroutine(ShowNewAnim());
        StartCoroutine(SkipBtnAnim());
    }

    IEnumerator ShowNewAnim()
    {
        AudioManager.Instance.PlaySoundEffect("VO/pre2_story/story 1");
        yield return new WaitForSeconds(story1Time);
        story1Trans.gameObject.SetActive(false);
        story2Trans.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("VO/pre2_story/story 2");
        // Ends 0.45 s before story2Time, then goes through the same path as a skip tap.
        yield return new WaitForSeconds(story2Time - 0.45f);
        OnClickSkip();
    }

    IEnumerator SkipBtnAnim()
    {
        yield return new WaitForSeconds(skipOutTime);
        skipBtn.enabled = false;
       // The button stays disabled while it scales in, so it can only be clicked once the tween
       // finishes.
       skipBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            skipBtn.enabled = true;
        });
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Stops both coroutines so a skip does not later trigger a second scene change.
        StopAllCoroutines();
        Loading ldingScene = Instantiate(Resources.Load<Loading>("Loading"));
        ldingScene.nextScene = "Babies";
    }
}
