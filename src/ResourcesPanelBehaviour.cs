/*
 * Shows the player's money, food and stamina counts from the user profile in three tk2d text
 * meshes. Start registers a callback for the OnlineReady initialization state. Until that callback
 * runs, Update does nothing; afterwards each count is read every frame.
 */
using UnityEngine;

public class ResourcesPanelBehaviour : MonoBehaviour
{
    [SerializeField] tk2dTextMesh _textMoney;
    [SerializeField] tk2dTextMesh _textFood;
    [SerializeField] tk2dTextMesh _textStamina;

    bool _init;

    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => {
            // Polling begins only after this flag is set, so the profile is not read before the
            // online state is reached.
            _init = true;
        });
    }

    private void Update()
    {
        if (_init)
        {
            UpdateMoney();
            UpdateFood();
            UpdateStamina();
        }
    }

    void UpdateMoney ()
    {
        string money = Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount.ToString();
        // Commit rebuilds the mesh, so it runs only when the displayed string actually changes.
        if (money != _textMoney.text)
        {
            _textMoney.text = money;
            _textMoney.Commit();
        }
    }

    void UpdateFood()
    {
        string food = Singleton<UserProfileManager>.instance.UserProfile.foodCount.ToString();
        if (food != _textFood.text)
        {
            _textFood.text = food;
            _textFood.Commit();
        }
    }

    void UpdateStamina()
    {
        string stamina = Singleton<UserProfileManager>.instance.UserProfile.staminaCount.ToString();
        if (stamina != _textStamina.text)
        {
            _textStamina.text = stamina;
            _textStamina.Commit();
        }
    }

    void settingsButtonFunction()
    {
    }

    void shopButtonFunction()
    {
    }
}
