/*
 * Makes a clickable UI button that tints its target widgets: pressing multiplies each widget's
 * color by a gray highlight, releasing restores the colors captured before the first tint, and
 * Enable(false) applies the disable tint. Targets default to every UIWidget found by
 * GetComponentsInChildren, gathered once on first use. The first sprite and the first label among
 * them are exposed as Background and TextLabel. Presses and clicks are ignored while disabled, and
 * enabled clicks are forwarded through the base Send.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof (BoxCollider))]
public class ButtonController : UIButtonMessage
{
	public UIWidget[] targets;

    private Color[] originalTargetsColor;
	private bool hasOriginalColors;

	/// <summary>
	/// Both tints are multiplied with each widget's own color, so a white widget pressed becomes
	/// about 155/255 ≈ 0.61 gray, and alpha 1 keeps its transparency unchanged.
	/// </summary>
	private Color highlightColor = new Color(0x9B / 255f, 0x9B / 255f, 0x9B / 255f, 0xFF / 255f);
    private Color disableColor = new Color(0x4B / 255f, 0x4B / 255f, 0x4B / 255f, 0xFF / 255f);

	public AudioClip pressSound;
	
	private UILabel textLabel;
	private UISprite background;

    /// <summary>
    /// Guards SetupConvenienceVariables so the lookup runs only once, whether Awake or a property
    /// getter reaches it first.
    /// </summary>
    private bool convenienceSetup = false;

    private bool buttonEnable = true;

	public UILabel TextLabel { get { this.SetupConvenienceVariables (); return textLabel; } }
	public UISprite Background { get { this.SetupConvenienceVariables (); return background; } }

	private void Awake () {
		this.SetupConvenienceVariables ();
	}

    /// <summary>
    /// Enable(true) restores colors only if some tint has already captured them; until Enable(true)
    /// is called, OnPress and OnClick do nothing.
    /// </summary>
    public void Enable(bool enable)
    {
        this.buttonEnable = enable;
        if (this.buttonEnable)
        {
            this.SetOriginalColor ();
        }
        else
        {
            this.SetColor (this.disableColor);
        }
    }

	private void SetupConvenienceVariables () {
        if (convenienceSetup) {
            return;
        }
        convenienceSetup = true;

        // A null or empty targets array is filled with every widget under this object. Unity's
        // GetComponentsInChildren also includes this object's own components.
        if (targets == null || targets.Length == 0) {
            List<UIWidget> targetWidgets = new List<UIWidget>();
            foreach (UIWidget widget in base.GetComponentsInChildren<UIWidget>()) {
                targetWidgets.Add(widget);
            }
            targets = targetWidgets.ToArray();
        }
		
		// The array is only sized here. SetColor fills it the first time a tint is applied.
		this.originalTargetsColor = new Color[this.targets.Length];
        for (int i = 0; i < this.targets.Length; i++) {
            // Only the first sprite and the first label in target order are kept.
            if (this.targets[i] as UISprite != null && this.background == null) {
                this.background = this.targets[i] as UISprite;
            }
            if (this.targets[i] as UILabel != null && this.textLabel == null) {
                this.textLabel = this.targets[i] as UILabel;
            }
        }
	}
	
	private void OnPress (bool pressed) {
        if (this.buttonEnable)
        {
            if (pressed) {
                this.SetColor (this.highlightColor);
            } else {
                this.SetOriginalColor ();
            }
        }
    }

	private void OnPressHint (bool pressed) {
		this.OnPress (pressed);
	}
	
	private void SetColor (Color color) {
		// Original colors are read just before the first tint, so later restores return to the
		// untinted values.
		if (!this.hasOriginalColors) {
			this.hasOriginalColors = true;
			for (int i = 0; i < this.targets.Length; i++) {
				this.originalTargetsColor[i] = this.GetWidgetColor(this.targets[i]);
			}
		}
		
		for (int i = 0; i < this.targets.Length; i++) {
			// Unity multiplies Color values component by component, so each widget keeps its own
			// hue, only darkened.
			this.SetWidgetColor(this.targets[i], color * this.originalTargetsColor[i]);
		}
	}
	
	private void SetOriginalColor () {
		if (!this.hasOriginalColors) {
			return;
		}
		for (int i = 0; i < this.targets.Length; i++) {
			this.SetWidgetColor(this.targets[i], this.originalTargetsColor[i]);
		}
	}

	private void SetWidgetColor(UIWidget widget, Color color) {
		UITexture texture = widget as UITexture;
		
		// For a UITexture whose material has a _Color property, the tint goes on the material.
		// GetWidgetColor reads from the same place, so captured and restored values match.
		if (texture != null && texture.material.HasProperty("_Color")) {
			texture.material.color = color;
		} else {
			widget.color = color;
		}
	}
	
	private Color GetWidgetColor(UIWidget widget) {
		UITexture texture = widget as UITexture;
		
		if (texture != null && texture.material.HasProperty("_Color")) {
			return texture.material.color;
		}
		return widget.color;
	}

	private void OnClick () {
        if (buttonEnable)
        {
            // Forward
            this.Send ();
        }
	}

    /// <summary>
    /// The next SetColor recaptures whatever colors the widgets have at that moment, including any
    /// tint still applied.
    /// </summary>
    public void ForgetOrigonalColors() {
        hasOriginalColors = false;
    }

    /// <summary>
    /// The new color only shows on the next Enable(false) call.
    /// </summary>
    public void SetDisabledColor(Color disabledColor){
        this.disableColor = disabledColor;
    }
}
