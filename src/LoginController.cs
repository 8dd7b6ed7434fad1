/*
 * Runs the login screen. Start launches a per-frame wait that destroys this screen's GameObject
 * once the login helper reports a logged-in user, and it fills the button and legal texts for the
 * device language. The button handlers start a guest, account or Facebook login. OnEnable and
 * OnDisable pair the subscription to the helper's UI-visibility event, which shows or clears a
 * loading spinner. The busy and loginSuccess flags shared by the handlers keep only one login
 * request in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using IxdalorTools;

/// <summary>
/// Class to control and shutdown the login sequence.
/// </summary>
public class LoginController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh fbBtnTextMesh;
    [SerializeField]
    private tk2dTextMesh guestBtnTextMesh;
    [SerializeField]
    private tk2dTextMesh fbLegalTextMesh;
    [SerializeField]
    private tk2dTextMesh fbRewardTextMesh;

    [SerializeField]
    private GameObject lowPerfPopup = null;

    [SerializeField]
    private List<LocalizedObject> localizedObjects = new List<LocalizedObject>();

    /// <summary>
    /// True while a login request awaits its callback; it blocks further requests until then.
    /// </summary>
    private bool busy = false;
    /// <summary>
    /// Set from the last callback; once it is true, all three login handlers do nothing.
    /// </summary>
    private bool loginSuccess = false;

    private LocalizationData localizationData = new LocalizationData();
    /// <summary>
    /// A value of -1 means no spinner is shown.
    /// </summary>
    private int spinnerId = -1;

    string termOfServiceLink = "http://app.ixdalor.com/terms";
    string privacyPolicyLink = "http://app.ixdalor.com/privacy";

    void Start()
    {
        StartCoroutine(WaitForLogin());
        LocalizeText();
        CheckDevice();
    }

    void OnEnable()
    {
        IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged += OnIxdalorUIVisibleEventChanged;
    }

    /// <summary>
    /// Unsubscribing here keeps the singleton's event from calling into a disabled or destroyed
    /// component.
    /// </summary>
    void OnDisable()
    {
        IxdalorHelper.Instance.OnIxdalorUIVisibleEventChanged -= OnIxdalorUIVisibleEventChanged;
    }

    private IEnumerator WaitForLogin()
    {
        // Polled once per frame. The Escape key asks for confirmation: OK quits the application,
        // while CANCEL just closes the popup.
        while (!IxdalorHelper.Instance.LoggedIn)
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                PopupManager.ShowPopup
                (
                    PopupDataModel.Full
                    (
                        "QUIT",
                        "Are you sure you want to quit Go Go Ghost?",
                        "CANCEL", delegate()
                        {

                        },
                        "OK", delegate
                        {
                            QuitUtility.Quit("Login Cancelled");
                        }
                    )
                );
            }

            yield return 0;
        }
        
        // Destroying the GameObject removes the whole login screen, and OnDisable then runs to
        // drop the event subscription.
        Destroy(this.gameObject);
    }

    private void LocalizeText()
    {
        // The strings must be loaded into localizationData before they are copied to the text
        // meshes.
        LoadLocalizationData();
        fbBtnTextMesh.text      = localizationData.fbBtnText;
        fbLegalTextMesh.text    = localizationData.fbLegalText;
        guestBtnTextMesh.text   = localizationData.guestBtnText;
        fbRewardTextMesh.text   = localizationData.fbRewardText;

        // Only entries whose language equals the system language stay active. With no matching
        // entry none are shown, and several matching entries are all shown.
        for(int i = 0; i < localizedObjects.Count; ++i)
        {
            if(localizedObjects[i].language == Application.systemLanguage)
            {
                localizedObjects[i].obj.SetActive(true);
            }
            else
            {
                localizedObjects[i].obj.SetActive(false);
            }
        }
    }

    private void LoadLocalizationData()
    {
        // French, Italian, German and Spanish have their own strings; every other language falls
        // back to English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                localizationData.fbBtnText      = "Connexion avec Facebook";
                localizationData.fbLegalText    = "Nous ne posterons jamais sans votre permission.";
                localizationData.guestBtnText   = "Jouer en tant qu'invité";
                localizationData.fbRewardText   = "Obtiens 1 000 Or lorsque tu te connectes avec Facebook";
                break;
            case SystemLanguage.Italian:
                localizationData.fbBtnText      = "Accedi con Facebook";
                localizationData.fbLegalText    = "Non pubblicheremo mai nulla senza permesso.";
                localizationData.guestBtnText   = "Gioca come Ospite";
                localizationData.fbRewardText   = "Ottieni 1000 Ori effettuando l'accesso con Facebook";
                break;
            case SystemLanguage.German:
                localizationData.fbBtnText      = "Mit Facebook anmelden";
                localizationData.fbLegalText    = "Wir werden nie ohne Zustimmung posten.";
                localizationData.guestBtnText   = "Als Gast spielen";
                localizationData.fbRewardText   = "Erhalte 1000 Gold, wenn du dich mit Facebook anmeldest";
                break;
            case SystemLanguage.Spanish:
                localizationData.fbBtnText      = "Iniciar sesión con Facebook";
                localizationData.fbLegalText    = "Nunca publicaremos sin su permiso.";
                localizationData.guestBtnText   = "Jugar como invitado";
                localizationData.fbRewardText   = "Consigue 1000 de Oro al conectarte desde facebook";
                break;
            default:
                localizationData.fbBtnText      = "Log in with Facebook";
                localizationData.fbLegalText    = "We'll never post without permission.";
                localizationData.guestBtnText   = "Play as Guest";
                localizationData.fbRewardText   = "Get 1000 gold when you login with Facebook";
                break;
        }
    }

    /// <summary>
    /// Plain holder for the four login-screen strings, which LoadLocalizationData assigns in place
    /// on the field.
    /// </summary>
    private struct LocalizationData
    {
        public string fbBtnText;
        public string guestBtnText;
        public string fbLegalText;
        public string fbRewardText;
    }

    /// <summary>
    /// Serializable so the list can be filled in the inspector, pairing a language with the object
    /// to show for it.
    /// </summary>
    [System.Serializable]
    private class LocalizedObject
    {
        [SerializeField]
        public SystemLanguage language;
        [SerializeField]
        public GameObject obj;
    }

    private void CheckDevice()
    {
    }

    //
    // Ixdalor log in callbacks
    //
    private void OnIxdalorUIVisibleEventChanged(bool isVisible)
    {
        // Showing the spinner stores its handle. Hiding clears it only when a handle above 0 is
        // held, then resets the handle to -1 so a second hide does nothing.
        if (isVisible)
        {
            spinnerId = LoadingSpinnerManager.ShowLoadingSpinner(0);
        }
        else
        {
            if (spinnerId > 0)
            {
                LoadingSpinnerManager.ClearLoadingSpinner(spinnerId);
                spinnerId = -1;
            }
        }
    }

    private void IxdalorLoginButton()
    {
        // The request is sent only when none is in flight and none has succeeded. A failed
        // callback clears busy, so the player can retry.
        if (!busy && !loginSuccess)
        {
            busy = true;

            IxdalorHelper.Instance.LoginWithIxdalor(delegate(bool success)
            {
                loginSuccess = success;
                busy = false;
            });
        }

    }

    //
    // Facebook log in callbacks
    //

    private void FacebookLoginButton()
    {
        // Uses the same guard and flag handling as the other login handlers, but logs in through
        // Facebook.
        if (!busy && !loginSuccess)
        {
            busy = true;

            IxdalorHelper.Instance.LogIntoIxdalorWithFacebook(delegate(bool success)
            {
                loginSuccess = success;
                busy = false;
            });

        }
    }

    //
    // Skip button callbacks
    //

    private void SkipButton()
    {
        // Guest login with the same guard; a successful callback leaves loginSuccess set, which
        // disables every login handler from then on.
        if (!busy && !loginSuccess)
        {
            busy = true;

            IxdalorHelper.Instance.LoginAsGuest(
                delegate(bool success)
                {
                    loginSuccess = success;
                    busy = false;
                }
            );
            
        }
    }

    private void GotoTermsOfService()
    {
        Application.OpenURL(termOfServiceLink);
    }

    private void GotoPrivacyPolicy()
    {
        Application.OpenURL(privacyPolicyLink);
    }

    private void OpenLowPerfPopup()
    {
        // Unity's null check lets the popup reference stay unassigned.
        if (lowPerfPopup)
        {
            lowPerfPopup.SetActive(true);
        }
    }

    private void CloseLowPerfPopup()
    {
        if (lowPerfPopup)
        {
            lowPerfPopup.SetActive(false);
        }
    }
}
