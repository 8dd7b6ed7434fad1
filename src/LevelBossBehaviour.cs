/*
 * Drives the map icon of a boss level. Init fixes the star count, level number, progress state and
 * reward, and lays out the cage, boss and reward sprites to match. HasToAnimate then plays
 * coroutine sequences for map events. Sprites are swapped by name through tk2dSprite lookups built
 * from a prefix and an id. Awake must cache the sprite and text components before Init runs.
 * Because each step is awaited with StartCoroutine, the completion sequences run strictly one
 * after another.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LevelBossBehaviour : MonoBehaviour
{
	public string ID;
    public GameObject LevelIcon;
    public GameObject LevelNumber;
    public GameObject ScoreNumber;
    public GameObject MaxScoreNumber;
    public GameObject Score_1;
    public GameObject Score_2;
    public GameObject Score_3;
    public GameObject BaseCage;
    public GameObject TopCage;
    public GameObject CageGold;
    public GameObject Boss;
    public GameObject Reward;
    /// <summary>
    /// Score tier kept apart from the raw int; Non means no stars.
    /// </summary>
    public enum ScoreNum { One, Two, Three, Non };

    private ScoreNum _score = ScoreNum.Non;

    private tk2dSprite _baseCageImage;
    private tk2dSprite _topCageImage;
    private tk2dSprite _bossImage;
    private tk2dSprite _rewardImage;

    /// <summary>
    /// Duration in seconds of the touch and release scale tween.
    /// </summary>
    private float _scaleTime = 0.3f;

    private tk2dTextMesh _levelNumber;

    private LevelManager.State _state;
    private string _rewardID;
    /// <summary>
    /// OnTouchSequence reads this scale when it builds a tween, so it must be set before that call.
    /// </summary>
    private float _targetScale;

    /// <summary>
    /// Caches components from the linked child objects; Init and the Set helpers use these caches
    /// and would fail if a link were not assigned.
    /// </summary>
    private void Awake()
    {
        _baseCageImage = BaseCage.GetComponent<tk2dSprite>();
        _topCageImage = TopCage.GetComponent<tk2dSprite>();
        _bossImage = Boss.GetComponent<tk2dSprite>();
        _rewardImage = Reward.GetComponent<tk2dSprite>();

        _levelNumber = LevelNumber.GetComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Order matters here: SetState reads _state and _rewardID, so both are stored before it runs.
    /// The score and max-score text objects are always hidden for boss levels.
    /// </summary>
    public void Init(string id, int score, LevelManager.State state, int lvlNum, string rewardID)
    {
        ID = id;
        SetLevelScore(score);
        SetLevelNumbers(lvlNum);
        _state = state;
        _rewardID = rewardID;

        ScoreNumber.SetActive(false);
        MaxScoreNumber.SetActive(false);

        SetState();
    }

    /// <summary>
    /// Each case is awaited, so a caller that yields on this routine resumes only after the whole
    /// sequence ends. For OnPerfect, the icon shrinks away, the boss plays its pop backwards, the
    /// gold cage appears, and then the stars pop one at a time. Events with no case here, such as
    /// OnNoComplete, finish at once.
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
                yield return StartCoroutine(AnimateBossGoAway());
                yield return StartCoroutine(AnimateOnPerfect());
                yield return StartCoroutine(AnimateOnScore());
                break;
            case LevelManager.LevelEvent.OnComplete:
                yield return StartCoroutine(AnimateScoreIconOff());
                yield return StartCoroutine(AnimateBossGoAway());
                yield return StartCoroutine(AnimateOnComplete());
                yield return StartCoroutine(AnimateOnScore());
                break;
        }
    }

    private IEnumerator AnimateOnLevelUnlock()
    {
        animation.Play("AnimUI_StagePop");

        // Polls once per frame until the pop animation on this object stops.
        while (animation.isPlaying)
        {
            yield return 0;
        }

        // Yielding a value that is not a yield instruction waits one more frame before the routine
        // ends.
        yield return 1;
    }

    public IEnumerator AnimateOnTouch()
    {
        // Grows the icon to 125% of normal size over _scaleTime. The tween runs on its own, so
        // this routine ends after one frame without waiting for it.
        _targetScale = 1.25f;
        OnTouchSequence().Play();
        yield return 1;
    }

    public IEnumerator AnimateOnTouchRelease()
    {
        // Returns to normal scale, undoing AnimateOnTouch.
        _targetScale = 1.0f;
        OnTouchSequence().Play();
        yield return 1;
    }

    private IEnumerator AnimateScoreIconOff()
    {
        // Plays the pop clip backwards. Setting speed to -1 and time to the clip length starts at
        // the last frame and runs to the first, so the icon shrinks away. Starting at time 0 with
        // a negative speed would end at once.
        LevelIcon.animation["AnimUI_StagePop"].speed = -1;
        LevelIcon.animation["AnimUI_StagePop"].time = LevelIcon.animation["AnimUI_StagePop"].length;
		LevelIcon.animation.Play("AnimUI_StagePop");

		while (LevelIcon.animation.isPlaying) 
		{
			yield return 0;
		}
		yield return 1;
    }

    private IEnumerator AnimateOnCurrentLevel()
    {
        LevelIcon.animation.Play("AnimUI_StagePop");

        while (LevelIcon.animation.isPlaying)
        {
            yield return 0;
        }

        // After the pop ends, switches to the active clip that marks the current level.
        LevelIcon.animation.Play("AnimUI_Stage_Active");

        yield return 1;
    }

    private IEnumerator AnimateOnScore()
    {
        // Stars are awarded cumulatively: a score of Two animates Score_1 and then Score_2, each
        // waiting for the previous one to finish.
        switch (_score)
        {
            case ScoreNum.Non:
                yield return 1;
                break;
            case ScoreNum.One:
                yield return StartCoroutine(AnimateStars(Score_1));
                break;
            case ScoreNum.Two:
                yield return StartCoroutine(AnimateStars(Score_1));
                yield return StartCoroutine(AnimateStars(Score_2));
                break;
            case ScoreNum.Three:
                yield return StartCoroutine(AnimateStars(Score_1));
                yield return StartCoroutine(AnimateStars(Score_2));
                yield return StartCoroutine(AnimateStars(Score_3));
                break;
        }
    }

    /// <summary>
    /// Activates the star, waits for its default clip to finish, then sets it to the Star_2 sprite
    /// so it keeps the earned look afterwards.
    /// </summary>
    private IEnumerator AnimateStars(GameObject scoreObject)
    {
        scoreObject.SetActive(true);
        scoreObject.animation.Play();
        while (scoreObject.animation.isPlaying)
        {
            yield return 0;
        }
        SetStarImage(2, scoreObject);
        yield return 1;
    }

    /// <summary>
    /// Swaps the normal cage for the gold one and hides the reward; AnimateOnComplete does the same
    /// without the gold cage.
    /// </summary>
    private IEnumerator AnimateOnPerfect()
    {
        AnimateFadeToWhite();
        BaseCage.SetActive(false);
        TopCage.SetActive(false);
        CageGold.SetActive(true);
        Reward.SetActive(false);
        yield return 1;
    }

    private IEnumerator AnimateOnComplete()
    {
        AnimateFadeToWhite();
        BaseCage.SetActive(false);
        TopCage.SetActive(false);
        Reward.SetActive(false);
        yield return 1;
    }

    private IEnumerator AnimateBossGoAway()
    {
        // Uses the same reverse playback as AnimateScoreIconOff, applied to the boss so it shrinks
        // out of view.
        Boss.animation["AnimUI_StagePop"].speed = -1;
        Boss.animation["AnimUI_StagePop"].time = LevelIcon.animation["AnimUI_StagePop"].length;
        Boss.animation.Play("AnimUI_StagePop");

        while(Boss.animation.isPlaying)
        {
            yield return 0;
        }
        yield return 1;
    }

    private IEnumerator AnimateFadeToWhite()
    {
        yield return 1;
    }

    /// <summary>
    /// Builds a new one-step HOTween sequence on each call, easing localScale uniformly to
    /// _targetScale. With _targetScale at 1.25, the icon goes from its current scale to (1.25,
    /// 1.25, 1.25) in 0.3 seconds.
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
    /// Lays out the static view for the stored state. Lock, unlock and CurrentPosition use cage
    /// sprite set 1, CompletePerfect uses set 2, and Complete leaves the cage sprites unchanged.
    /// Only unlocked and current levels show the boss and the reward sprite chosen by _rewardID,
    /// and only CurrentPosition turns on the level icon.
    /// </summary>
    private void SetState()
    {
        switch (_state)
        {
            case LevelManager.State.Lock:
                gameObject.SetActive(true);
                SetCageImage(1);
                break;
            case LevelManager.State.unlock:
                gameObject.SetActive(true);
                SetRewardImage(_rewardID);
                Boss.SetActive(true);
                Reward.SetActive(true);
                SetCageImage(1);
                break;
            case LevelManager.State.CurrentPosition:
                gameObject.SetActive(true);
                SetRewardImage(_rewardID);
                Boss.SetActive(true);
                Reward.SetActive(true);
                SetCageImage(1);
                LevelIcon.SetActive(true);
                break;
            case LevelManager.State.Complete:
                gameObject.SetActive(true);
                Reward.SetActive(false);
                Boss.SetActive(false);
                break;
            case LevelManager.State.CompletePerfect:
                gameObject.SetActive(true);
                Reward.SetActive(false);
                Boss.SetActive(false);
                SetCageImage(2);
                break;
        }
    }

    private void SetLevelScore(int score)
    {

        // Clamps out-of-range scores: 5 becomes Three and -2 becomes Non.
        score = Mathf.Clamp(score, 0, 3);

        switch (score)
        {
            case 0: _score = ScoreNum.Non;
                break;
            case 1: _score = ScoreNum.One;
                break;
            case 2: _score = ScoreNum.Two;
                break;
            case 3: _score = ScoreNum.Three;
                break;
            default: _score = ScoreNum.Three;
                break;
        }
        SetStarsNumber();
    }

    /// <summary>
    /// Shows the earned stars at once, without animation. For Two, Score_1 and Score_2 get the
    /// Star_2 sprite and are activated, while Score_3 is left as it is.
    /// </summary>
    private void SetStarsNumber()
    {
        switch (_score)
        {
            case ScoreNum.Non:
                break;
            case ScoreNum.One:
                SetStarImage(2, Score_1);
                break;
            case ScoreNum.Two:
                SetStarImage(2, Score_1);
                SetStarImage(2, Score_2);
                break;
            case ScoreNum.Three:
                SetStarImage(2, Score_1);
                SetStarImage(2, Score_2);
                SetStarImage(2, Score_3);
                break;
        }
    }

    private void SetLevelNumbers(int lvlNum)
    {
        // Commit rebuilds the tk2d text mesh so the new text shows.
        _levelNumber.text = lvlNum.ToString();
        _levelNumber.Commit();
    }

    private void SetCageImage(int id)
    {
        // Sprite names are built from a prefix and the id, so id 1 looks up TopCage_1 and
        // BaseCage_1. Both halves of the cage are switched and shown together.
        string image = "TopCage_" + id;
        int spriteID = _topCageImage.GetSpriteIdByName(image);
        _topCageImage.spriteId = spriteID;
        TopCage.SetActive(true);

        string baseImage = "BaseCage_" + id;
        int baseSpriteID = _baseCageImage.GetSpriteIdByName(baseImage);
        _baseCageImage.spriteId = baseSpriteID;
        BaseCage.SetActive(true);
    }

    private void SetBossImage(string id)
    {
        string image = "Boss_" + id;
        int spriteID = _bossImage.GetSpriteIdByName(image);
        _bossImage.spriteId = spriteID;
        Boss.SetActive(true);
    }

    private void SetRewardImage(string id)
    {
        // The id from Init produces names such as Reward_ followed by that id, so the sprite
        // collection must hold a sprite with that name.
        string image = "Reward_" + id;
        int spriteID = _rewardImage.GetSpriteIdByName(image);
        _rewardImage.spriteId = spriteID;
        Reward.SetActive(true);
    }

    /// <summary>
    /// Fetches the sprite component on each call instead of caching it, because any star object may
    /// be passed in.
    /// </summary>
    private void SetStarImage(int id, GameObject obj)
    {
        string image = "Star_" + id;
    	tk2dSprite objTk = obj.GetComponent<tk2dSprite>();
        int spriteID = objTk.GetSpriteIdByName(image);
        objTk.spriteId = spriteID;
        obj.SetActive(true);
    }

	public string GetLevelID()
	{
		return ID;
	}

    private void SetEnabled(bool boolean)
    {

    }
}
