/*
 * Shows a countdown on a row of digit sprites, driven by the required CountDownTimer component.
 * Init stores the total and displays it. StartTimer then hands SetTimer to the timer as the update
 * callback and TimeEnd as the finish callback, and TimeEnd sets IsTimeEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CountDownTimer))]
public class UITimer : MonoBehaviour {
    private const string _timerAnim = "Timer_TimerLow";

    private const string _digitPrefix = "BattleDigit_";

    [SerializeField]
    private List<tk2dSprite> _digits;

    private CountDownTimer _countDownTimer;

    private bool _isTimeEnd;

    public bool IsTimeEnd
    {
        get { return _isTimeEnd; }
    }

    public int CurrentTime
    {
        get { return (int)_countDownTimer.CurrentTime; }
    }

    protected int _totalTime;

    private void Awake()
    {
        // This runs before _countDownTimer is assigned, which works because SetTimer uses only the
        // digit sprites.
        SetTimer(0);
        _countDownTimer = (CountDownTimer)GetComponent(typeof(CountDownTimer));
    }

    public void Init(int totalTime)
    {
        _isTimeEnd = false;
        _totalTime = totalTime;
        SetTimer(_totalTime);
    }

    public void StartAlertAnimation()
    {
        gameObject.animation.Play(_timerAnim);
    }

    public void StopAlertAnimation()
    {
        gameObject.animation.Stop(_timerAnim);
    }

    public void StartTimer()
    {
        _isTimeEnd = false;
        _countDownTimer.StartCount(_totalTime, SetTimer, TimeEnd);
    }

    protected virtual void SetTimer(float time)
    {
        SetTimer((int)time);
    }

    protected virtual void SetTimer(int time)
    {
        // Clamps the time to what the digits can show: with 3 sprites, -5 shows 000 and 1234 shows
        // 999.
        if (time < 0)
        {
            time = 0;
        }
        else if (time >= Mathf.Pow(10, _digits.Count))
        {
            time = (int)Mathf.Pow(10, _digits.Count) - 1;
        }

        char[] chars = time.ToString().ToCharArray();
        // Left-pads with zero sprites. With 3 sprites and time 45, digitDiff is 1, so sprite 0
        // shows BattleDigit_0 and sprites 1 and 2 show BattleDigit_4 and BattleDigit_5.
        int digitDiff = _digits.Count - chars.Length;
        for (int i = 0; i < digitDiff; i++)
        {
            _digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + 0);
        }

        for (int i = digitDiff; i < _digits.Count; i++)
        {
            _digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + chars[i - digitDiff]);
        }
    }

    private void TimeEnd()
    {
        _isTimeEnd = true;
    }
}
