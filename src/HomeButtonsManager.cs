/*
 * Tracks which registered balloon button set is shown, so that at most one set is tracked as
 * active at a time. Sets register in order and are addressed by the index they get back.
 * ShowButtons hides the current set before showing another. The close and hide paths reset the
 * active index to -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeButtonsManager : ButtonsManager
{
    private List<BalloonButtonsBehaviour> _buttonsList;
    /// <summary>
    /// -1 means no set is active; Awake sets this before any registration.
    /// </summary>
    private int _activeIdx;

    public HomeButtonsManager()
    {

    }

    public void Awake()
    {
        _buttonsList = new List<BalloonButtonsBehaviour>();
        _activeIdx = -1;
    }

    /// <summary>
    /// Returns the list position, so the first set registered gets index 0 and the second gets
    /// index 1.
    /// </summary>
    public override int RegisterButtons(BalloonButtonsBehaviour buttons)
    {
        _buttonsList.Add(buttons);
        return _buttonsList.Count - 1;
    }

    public int GetActiveIndex()
    {
        return _activeIdx;
    }

    public override void ShowButtons(int index)
    {
        Debug.Log("Got show buttons for " + index);
        // Runs only when a different set is already active. HideButtons resets the index to -1
        // before the new index is stored.
        if(_activeIdx != index && _activeIdx > -1)
        {
            Debug.Log("Hiding previous buttons");

            HideButtons();

            _activeIdx = index;
            ShowButtonsComplete();
        }
        else
        {
            _activeIdx = index;
            ShowButtonsComplete();
        }
    }

    private void ShowButtonsComplete()
    {
        // A negative or unregistered index only logs a warning, and nothing is shown.
        if(_activeIdx < 0 || _activeIdx >= _buttonsList.Count)
        {
            Debug.LogWarning("_activeIdx out of range " + _activeIdx);
        }
        else
        {
            _buttonsList[_activeIdx].Show();
        }
    }

    public override void HideButtons()
    {
        _buttonsList[0].Hide();

        if(_activeIdx > -1)
        {
            Debug.Log("mgr hide calling Hide");
            _buttonsList[_activeIdx].Hide();
            _activeIdx = -1;

            Debug.Log("Reset activeIdx in HideButtons");
        }
    }

    /// <summary>
    /// Only clears the index when it matches the active one. It does not call Hide on any set.
    /// </summary>
    public override void HideButtons(int index)
    {
        if(_activeIdx == index)
        {
            Debug.Log("Reset activeIdx in HideButtons with index");
            _activeIdx = -1;
        }
    }

    /// <summary>
    /// Marks no set as active without hiding anything.
    /// </summary>
    public override void NotifyButtonsClosed()
    {
        _activeIdx = -1;
    }
}
