/*
 * Shows a connection-error popup that raises the PopupManager notification count by one in Start
 * and lowers it once when destroyed; its back-to-map button closes the popup and then runs the
 * model's optional callback.
 */
using UnityEngine;
using System.Collections;
using System;


public class ConnectionErrorPopUpController : PopupController
{
    public ConnectionErrorPopUpController()
    {
        Debug.Log ("...");
    }
    public class Model : PopupDataModel
    {
        public Action callback;
    }

    protected override IEnumerator Start ()
    {
        PopupManager.ModifyNotificationCount (1);
        
        localModel = model as Model;

        Configure ();

        yield return 1;
    }

    void Configure ()
    {
    }

    void OnDismissButton ()
    {
        OnCloseButton ();
    }

    private bool isDestroyed;
    void OnDestroy()
    {
        if(!isDestroyed)
        {
            isDestroyed = true;
            PopupManager.ModifyNotificationCount (-1);
        }
    }

    private Model localModel;
    void BackToMapButton()
    {
        OnCloseButton();
        // localModel is set in Start with an as-cast, so a model that is not a Model leaves it
        // null here.
        if(localModel.callback != null)
        {
            localModel.callback();
        }
    }
}
