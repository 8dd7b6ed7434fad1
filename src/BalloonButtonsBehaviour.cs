/*
 * Runs a pop-up menu of tk2d buttons that share one set of sprites, sounds and timing. Awake wires
 * each button to send "Button" plus its index back to this object, then starts the menu hidden
 * with pivots off and colliders disabled. Show plays each button's appear animation forward, turns
 * on colliders and pivots, and may start a timer that calls Hide. Hide plays the same animation
 * backward and turns colliders off. A click goes through ButtonClick, which forwards a configured
 * message, hides the menu and tells the manager.
 */
using System;
using System.Collections;
using UnityEngine;

public class BalloonButtonsBehaviour : MonoBehaviour
{
    [SerializeField]
    private Camera _viewCamera;
    
    private const string _buttonDownSprite = "BalloonButton_Selected";
    private const string _buttonUpSprite = "BalloonButton_Normal";
    private const string _buttonPressedSprite = "BalloonButton_Normal";

    [SerializeField]
    private AudioClip _buttonDownSound;

    [SerializeField]
    private AudioClip _buttonUpSound;

    [SerializeField]
    private AudioClip _buttonPressedSound;

    private const float _scaleTime = 0f;
    private const float _pressedWaitTime = 2f;
    
    private const float _targetScale = 1f;
    
    [SerializeField]  
    private string[] _messages;
    
    [SerializeField]
    private GameObject[] _targets;

    /// <summary>
    /// The button, tk2dButton, pivot, target and message arrays are parallel, indexed by button;
    /// loops run over _buttons.Length, so each of the others needs at least that many entries.
    /// </summary>
    [SerializeField] private GameObject[] _buttons;
    
    [SerializeField]
    private GameObject[] _pivots;

    [SerializeField]
    private tk2dButton[] _tkd2Buttons;

    [SerializeField]
    private ButtonsManager _buttonsMgr;

    private const string _animAppear = "BalloonButton_Appear";
    private const string _animTap = "BalloonButton_Tap";
    /// <summary>
    /// Set to Hide in Awake; Show acts only from Hide, while Hide sets it whatever the state.
    /// </summary>
    private State ButtonState;

    [SerializeField]
    private bool _autoHide = true;
    [SerializeField]
    private float _autoHideSeconds = 3f;

    private enum State
    {
        Show = 0,
        Hide = 1,
    }
    
    void Awake ()
    {
        SetButtons();
        ButtonState = State.Hide;
    }
    
    public void Show()
    {
        // Only a hidden menu can be shown. Each successful Show restarts the auto-hide timer.
        if (ButtonState == State.Hide)
        {
            ButtonState = State.Show;

            for (int i = 0; i < _buttons.Length; i++)
            {
                _tkd2Buttons[i].gameObject.collider.enabled = true;
                
                _buttons[i].animation[_animAppear].speed = 1f;
                _buttons[i].animation[_animAppear].time = 0f;
                _pivots[i].SetActive(true);
                _buttons[i].animation.Play(_animAppear);
            }

            Debug.Log("Autohide is " + _autoHide);
            if (_autoHide)
            {
                // An earlier Show's timer must not hide this one early.
                StopCoroutine("AutoHideCoroutine");
                // The coroutine is started by name so that StopCoroutine with the same string can
                // find and cancel it.
                StartCoroutine("AutoHideCoroutine");
            }
        }
    }
    
    public void Hide()
    {
        Debug.Log("Got hide");
        ButtonState = State.Hide;

        for (int i = 0; i < _buttons.Length; i++)
        {
            _tkd2Buttons[i].gameObject.collider.enabled = false;

            // A speed of -1 with time set to the clip length plays the appear animation from its
            // last frame back to the first.
            _buttons[i].animation[_animAppear].speed = -1f;
            _buttons[i].animation[_animAppear].time = _buttons[i].animation[_animAppear].length;
            _buttons[i].animation.Play(_animAppear);
            _pivots[i].SetActive(true);
        }
    }

    IEnumerator AutoHideCoroutine()
    {
        Debug.Log("AutoHide starting...");
        // With the default of 3 seconds, Hide runs 3 seconds after the latest Show.
        yield return new WaitForSeconds(_autoHideSeconds);
        Hide();
    }
    
    private void ButtonClick (int i)
    {
        _buttons[i].animation.CrossFade(_animTap);
        
        // A null target or empty message skips forwarding, but the menu still hides and the
        // manager is still notified.
        if (_targets[i] != null && _messages[i] != String.Empty)
        {            
            _targets[i].SendMessage(_messages[i]);
        }

        Debug.Log("Button click calling hide");
        Hide();
        if (_buttonsMgr != null)
        {
            _buttonsMgr.NotifyButtonsClosed();
        }
    }
    
    /// <summary>
    /// Button0 to Button3 receive the messageName set in SetButtons, so only indices 0 to 3 reach
    /// ButtonClick.
    /// </summary>
    private void Button0()
    {
        ButtonClick(0);
    }
    
    private void Button1()
    {
        ButtonClick(1);
    }

    private void Button2()
    {
        ButtonClick(2);
    }
    
    private void Button3()
    {
        ButtonClick(3);
    }
    
    private void SetButtons()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            _tkd2Buttons[i].viewCamera = _viewCamera;
            
            _tkd2Buttons[i].buttonDownSprite = _buttonDownSprite;
            _tkd2Buttons[i].buttonUpSprite = _buttonUpSprite;
            _tkd2Buttons[i].buttonPressedSprite = _buttonPressedSprite;
            
            _tkd2Buttons[i].buttonDownSound = _buttonDownSound;
            _tkd2Buttons[i].buttonUpSound = _buttonUpSound;
            _tkd2Buttons[i].buttonPressedSound = _buttonPressedSound;
            
            _tkd2Buttons[i].targetObject = gameObject;
            
            // For example, i = 2 gives "Button2", which tk2dButton sends to this gameObject, where
            // Button2 calls ButtonClick(2).
            _tkd2Buttons[i].messageName = "Button" + i;

            _tkd2Buttons[i].targetScale = _targetScale;
            _tkd2Buttons[i].scaleTime = _scaleTime;
            _tkd2Buttons[i].pressedWaitTime = _pressedWaitTime;

            // The menu starts hidden and untouchable until the first Show.
            _pivots[i].SetActive(false);
            _tkd2Buttons[i].gameObject.collider.enabled = false;
        }
    }
}
