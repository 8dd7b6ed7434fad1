/*
 * Tracks a static tutorial step that is restored from storage, advanced one enum value at a time
 * and broadcast to subscribed handlers. A handler returns false to unsubscribe itself. Reaching
 * _END caches the user profile and persists the step.
 */
using System.Collections.Generic;

public class TutorialState {
	public enum Step {
        // STEP LIST
        Register,

		/// <summary>
		/// _END must stay after the last real step: Advance increments the enum and stops once it
		/// gets here.
		/// </summary>
		_END,
		_PARSE_ERROR
	}

    public static bool onlineTutorial = false;

	public static bool LoggedInIxdalor = false;

	public delegate bool StepChangedHandler(Step newStep);
	static Dictionary<Step,LoadingManager.Scene> steps = new Dictionary<Step, LoadingManager.Scene>
	{
        { Step.Register, LoadingManager.Scene.TitleScene},
	};
	public static event StepChangedHandler StepChanged {
		add {
            // A new handler is called once with the current step when it subscribes, and is kept
            // only if it returns true.
            if (value(currentStep))
				stepHandlers.Add (value);
		}
		remove {
			stepHandlers.Remove(value);
		}
	}
	static List<StepChangedHandler> stepHandlers = new List<StepChangedHandler>();

	public delegate bool MessageHandler(string message);
	public static event MessageHandler MessageReceived {
		add {
			messageHandlers.Add (value);
		}
		remove {
			messageHandlers.Remove (value);
		}
	}
	static List<MessageHandler> messageHandlers = new List<MessageHandler>();
	
	static KeyValueStorage tutorialKVS;
	static bool bypassTutorial = false;
	static Dictionary<Step,string> texts = new Dictionary<Step, string>();

	static Step currentStep = Step._END;

	public static void Init() {
		tutorialKVS = KeyValueStorage.Instance(KeyValueStorage.Storage.TUTORIAL); 
		SetTutorialState(tutorialKVS.GetValue<string>("CURRENT_STEP"));
		
		bypassTutorial = AppConfig.skipTutorial;
    }

    public static string GetTextForStep(Step step)
    {
		return texts[step];
	}

	static void OnStateChanged() {
		// The loop walks backwards so that RemoveAt on a handler that returned false doesn't shift
		// the ones still to be called.
		for(int i=stepHandlers.Count-1; i>-1; --i) {
			StepChangedHandler handler = stepHandlers[i];
			if(!handler(currentStep))
				stepHandlers.RemoveAt(i);
		}
		
		if(currentStep == Step._END) {
            Singleton<UserProfileManager>.instance.CacheUserProfile();
			// Only _END is persisted here; this method does not save intermediate steps.
			tutorialKVS.SetValue<string>("CURRENT_STEP", currentStep.ToString());
        }
	}

	public static void BroadcastMessage(string message) {
		for(int i=messageHandlers.Count-1; i>-1; --i) {
			MessageHandler handler = messageHandlers[i];
			if(!handler(message))
				messageHandlers.RemoveAt(i);
		}
	}

	public static LoadingManager.Scene CurrentStepScene {
		get {
			// Defined only for steps present in the steps map, currently Register. Any other step
			// makes the dictionary indexer throw KeyNotFoundException.
			return steps[currentStep];
		}
	}

	public static Step CurrentStep {
		get {
			return currentStep;
		}
	}

	static void SetTutorialState(string step) {
		// A missing or empty stored value means no tutorial is in progress, so the state becomes
		// _END.
		if(string.IsNullOrEmpty(step)) {
			currentStep = Step._END;
		}
		else {
			currentStep = ParseStep(step);
			if(currentStep == Step._PARSE_ERROR) {
				currentStep = Step._END;
				Log.Warning("Unknown tutorial step given: {0}, defaulting to: {1}", step, currentStep);
			}
		}
	}

	public static void Advance() {
		if(currentStep == Step._END)
			return;

		currentStep++;
		OnStateChanged();
	}

	/// <summary>
	/// Checks to see if the tutorial is finished
	/// </summary>
	public static bool IsDone {
		get {
			// bypassTutorial holds AppConfig.skipTutorial as read in Init, and when true it
			// overrides the step.
			return currentStep == Step._END || bypassTutorial;
		}
	}

	private static Step ParseStep(string step) {
		System.Enum state = ParseUtility.ParseEnum(typeof(Step), step);
		// A null result from ParseUtility.ParseEnum becomes _PARSE_ERROR.
		return state != null ? (Step)state : Step._PARSE_ERROR;
	}

	public static bool IsValidStep(string step) {
		return !(ParseStep(step) == Step._PARSE_ERROR);
	}
}
