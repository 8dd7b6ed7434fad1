/*
 * Drives the map icon of a PvP level. A dot sprite marks progress, and for the current level the
 * score, max score and level number are shown as text. Init stores the data and lays out the view
 * by state, and HasToAnimate then runs event sequences, awaiting each step so they play in order.
 * Awake must cache the dot and text components before Init, because SetState and SetLevelNumbers
 * use them.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LevelPvpBehaviour : MonoBehaviour
{
    public string ID;
    public GameObject Dot;
    public GameObject LevelIcon;
    public GameObject LevelNumber;
    public GameObject ScoreNumber;
    public GameObject MaxScoreNumber;
    public GameObject Score_1;
    public GameObject Score_2;
    public GameObject Score_3;

    public enum State { Lock, unlock, CurrentPosition, Complete, CompletePerfect }

    private int _levelNumberData = 0;
    private int _levelScoreData = 0;
    private int _levelMaxScoreData = 0;
    tk2dSprite _dotImage;
    tk2dTextMesh _levelNumber;
    tk2dTextMesh _levelMaxScore;
    tk2dTextMesh _levelScore;

    LevelManager.State _state;
    float _targetScale;
    float _scaleTime = 0.3f;

    private void Awake()
    {
        _dotImage = Dot.GetComponent<tk2dSprite>();
        _levelNumber = LevelNumber.GetComponent<tk2dTextMesh>();
        _levelMaxScore = MaxScoreNumber.GetComponent<tk2dTextMesh>();
        _levelScore = ScoreNumber.GetComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// The numbers are only stored here. They reach the text meshes through SetLevelNumbers, which
    /// SetState calls only for CurrentPosition.
    /// </summary>
    public void Init(string id, int score, LevelManager.State state, int lvlNum, int lvlMaxScore)
    {
        ID = id;
        _levelNumberData = lvlNum;
        _levelScoreData = score;
        _levelMaxScoreData = lvlMaxScore;
        _state = state;
        SetState();
    }

    /// <summary>
    /// OnPerfect shrinks the level icon away, plays the completion clip and ends on dot sprite 2;
    /// OnComplete does the same but ends on dot 3. OnNoComplete replays the current-level pop and
    /// active clips. A caller that yields on this routine resumes after the chosen sequence ends.
    /// </summary>
    public IEnumerator HasToAnimate(LevelManager.LevelEvent anim)
    {
        switch (anim)
        {
            case LevelManager.LevelEvent.OnUnlock: 
                yield return StartCoroutine(AnimateOnLevelUnlock());
                break;
            case LevelManager.LevelEvent.OnTouch:
                yield return StartCoroutine(AnimateOnTouch());
                break;
            case LevelManager.LevelEvent.OnRelease:
                yield return StartCoroutine(AnimateOnTouchRelease());
                break;
            case LevelManager.LevelEvent.OnCurrentLevel: 
                yield return StartCoroutine(AnimateOnCurrentLevel());
                break;
            case LevelManager.LevelEvent.OnPerfect: 
                yield return StartCoroutine(AnimateScoreIconOff());
                yield return StartCoroutine(AnimateOnPerfect());
                SetDotImage(2);
                break;
            case LevelManager.LevelEvent.OnComplete: 
                yield return StartCoroutine(AnimateScoreIconOff());
                yield return StartCoroutine(AnimateOnComplete());
                SetDotImage(3);
                break;
            case LevelManager.LevelEvent.OnNoComplete: 
                yield return StartCoroutine(AnimateOnCurrentLevel());
                break;
        }
    }

    private IEnumerator AnimateOnLevelUnlock()
    {
        animation.Play("AnimUI_StagePop");

        while (animation.isPlaying)
        {
            yield return 0;
        }

        yield return 1;
    }

    /// <summary>
    /// Scales the icon up to 1.25 over _scaleTime. The tween runs independently, and the routine
    /// returns after one frame.
    /// </summary>
    private IEnumerator AnimateOnTouch()
    {
        Debug.Log("ANIMACION ON TOUCH");
        _targetScale = 1.25f;
        OnTouchSequence().Play();
        yield return 1;
    }

    private IEnumerator AnimateOnTouchRelease()
    {
        Debug.Log("ANIMACION ON TOUCHRELEASE");
        _targetScale = 1;
        OnTouchSequence().Play();
        yield return 1;
    }

    private IEnumerator AnimateScoreIconOff()
    {
        // A negative speed with time set to the clip length plays the pop from end to start, so
        // the icon shrinks away. Afterwards the three star objects are turned on.
        LevelIcon.animation["AnimUI_StagePop"].speed = -1;
        LevelIcon.animation["AnimUI_StagePop"].time = LevelIcon.animation["AnimUI_StagePop"].length;
		LevelIcon.animation.Play("AnimUI_StagePop");

		while (LevelIcon.animation.isPlaying) 
		{
			yield return 0;
		}
        Score_1.SetActive(true);
        Score_2.SetActive(true);
        Score_3.SetActive(true);
		yield return 1;
    }

    private IEnumerator AnimateOnCurrentLevel()
    {
        LevelIcon.animation.Play("AnimUI_StagePop");

		while (LevelIcon.animation.isPlaying) 
		{
			yield return 0;
		}
        LevelIcon.animation.Play("AnimUI_Stage_Active");

        yield return 1;
    }

    /// <summary>
    /// Waits for the completion clip, then hides the stars that AnimateScoreIconOff showed and sets
    /// dot sprite 2.
    /// </summary>
    private IEnumerator AnimateOnPerfect()
    {
        yield return StartCoroutine(AnimateFadeToWhite());
        Score_1.SetActive(false);
        Score_2.SetActive(false);
        Score_3.SetActive(false);
        SetDotImage(2);
        yield return 1;
    }

    private IEnumerator AnimateOnComplete()
    {
        yield return StartCoroutine(AnimateFadeToWhite());
        Score_1.SetActive(false);
        Score_2.SetActive(false);
        Score_3.SetActive(false);
        SetDotImage(3);
        yield return 1;
    }

    /// <summary>
    /// Plays the completion clip on this object and polls each frame until it stops.
    /// </summary>
    private IEnumerator AnimateFadeToWhite()
    {
        animation.Play("Anim_StageCompleted");

        while (animation.isPlaying)
        {
            yield return 0;
        }
        yield return 1;
    }

    /// <summary>
    /// Creates a fresh single-tween sequence on each call that eases localScale to _targetScale
    /// along a sine curve. It reads _targetScale at build time, so callers must set it first.
    /// </summary>
    private Sequence OnTouchSequence()
    {
        SequenceParms spParms = new SequenceParms();
        Sequence touchSeq = new Sequence(spParms);
        touchSeq.Append(
            HOTween.To(gameObject.transform, _scaleTime,
            new TweenParms()
                .Prop("localScale", Vector3.one * _targetScale)
                .Ease(EaseType.EaseInOutSine))
        );

        return touchSeq;
    }


    /// <summary>
    /// Lock deactivates the whole icon. Every other state shows the dot: sprite 1 for unlock and
    /// CurrentPosition, 3 for Complete and 2 for CompletePerfect. Only CurrentPosition fills the
    /// text and turns on the level icon, while both completed states turn it off.
    /// </summary>
    private void SetState()
    {
        switch (_state)
        {
            case LevelManager.State.Lock: 
                gameObject.SetActive(false);
                break;
            case LevelManager.State.unlock: 
                gameObject.SetActive(true);
                Dot.SetActive(true);
                SetDotImage(1);
                break;
            case LevelManager.State.CurrentPosition: 
                gameObject.SetActive(true);
                Dot.SetActive(true);
                SetDotImage(1);
                SetLevelNumbers();
                LevelIcon.SetActive(true);
                break;
            case LevelManager.State.Complete:
                LevelIcon.SetActive(false);
                gameObject.SetActive(true);
                Dot.SetActive(true);
                SetDotImage(3);
                break;
            case LevelManager.State.CompletePerfect: 
                LevelIcon.SetActive(false);
                gameObject.SetActive(true);
                Dot.SetActive(true);
                SetDotImage(2);
                break;
        }
    }

    private void SetLevelNumbers()
    {
        // Each text mesh needs Commit after its text changes for the new value to render.
        _levelScore.text = _levelScoreData.ToString();
        _levelScore.Commit();
        _levelMaxScore.text = _levelMaxScoreData.ToString();
        _levelMaxScore.Commit();
        _levelNumber.text = _levelNumberData.ToString();
        _levelNumber.Commit();
    }

    void SetDotImage(int id)
    {
        // Ids map to the names BaseDot_1 to BaseDot_3. Unlike the boss icon's setters, this does
        // not change the dot's active flag.
        string image = "BaseDot_" + id;
        int spriteID = _dotImage.GetSpriteIdByName(image);
        _dotImage.spriteId = spriteID;
    }

    public string GetLevelID()
    {
        return ID;
    }

    private void SetEnabled(bool boolean)
    {

    }
}
