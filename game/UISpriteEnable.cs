/*
 * Swaps a UISprite between two sprite names according to an on/off flag. Enable and Disable set
 * the flag, change spriteName, and resize the sprite with MakePixelPerfect.
 */
using UnityEngine;

[AddComponentMenu("UI/Sprite Enable"), ExecuteInEditMode]
/// <summary>
/// Script to make it easier for a UISprite to change sprite names based on its on/off state.
/// </summary>

public class UISpriteEnable : MonoBehaviour
{
	public UISprite target;
	public string enabledSprite;
    public string disabledSprite;
    private bool isEnabled;

    public bool IsEnabled {
        get {
            return isEnabled;
        }
    }

    void OnEnable()
    {

	}
    void Start() {
        // Searches children only when no target was assigned. If none is found, Enable and Disable
        // only change the flag.
        if (target == null) {
            target = GetComponentInChildren<UISprite>();
        }
    }

    void OnDisable() {

    }

    void Enable() {
        print("------------From UISpriteEnable.cs-------------");
        
        isEnabled = true;
        if (target != null) {
            target.spriteName = enabledSprite;
            target.MakePixelPerfect();
        }
    }

    void Disable() {
        isEnabled = false;
        if (target != null) {
            target.spriteName = disabledSprite;
            target.MakePixelPerfect();
        }
    }

}
