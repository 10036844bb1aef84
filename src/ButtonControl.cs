using UnityEngine;

/// <summary>
/// A press only counts if the pointer is released over the same button. Dragging off it cancels the
/// press.
/// </summary>
public class ButtonControl : MonoBehaviour {
	public enum TargetType {Scene, Web, Function};

	public string Target;
	public TargetType targetType;

	public string Target2;
	public TargetType targetType2;

	public AudioClip buttonSound;

	// A boolean that is used to store if this button has been chosen. (Player selected the button to do something).
	bool chosen = false;

	// Returns the output.
	public bool Chosen {
		get {
			return chosen;
		}
	}

	// Whether the button is currently held down.
	bool enlarged = false;

	// Because this button has a primary and a secondary option this decides which one is true.
	public bool UseSecondary { get; set; }

	// Returns whichever target string should be used.
	public string MyTarget {
		get {
			// Target2 and targetType2 are used only while UseSecondary is true.
			return UseSecondary ? Target2 : Target;
		}
	}

	// Returns whichever TargetType should be used.
	public TargetType MyTargetType {
		get {
			return UseSecondary ? targetType2 : targetType;
		}
	}

	// Active when player touches the button.
	void OnMouseDown () {
		// Play the squish animation for the button.
		animation.Play("button-squish");
		enlarged = true;
		audio.PlayOneShot(buttonSound);
	}
	
	// Active when the player releases the button.
	void OnMouseUpAsButton () {
		// enlarged is cleared by OnMouseExit, so releasing after dragging off and back does not
		// select the button.
		if (enlarged) {
			SelectThisButton();
			enlarged = false;
			// Play the animation for the inflation of the button.
			animation.Play("button-return");
		}
	}

	void OnMouseExit () {
		if (enlarged) {
			enlarged = false;
			animation.Play("button-return");
		}
	}

	// Activate proper script, based on what the button will do.
	void SelectThisButton () {
		// Scene and Function only raise the Chosen flag for other code to act on. Web opens the
		// page at once and never sets Chosen.
		switch (MyTargetType) {
		case TargetType.Scene : case TargetType.Function :
			chosen = true;
			break;
		case TargetType.Web :
			Application.OpenURL(MyTarget);
			break;
		}
	}

	// Call this to prevent the button from being chosen later.
	public void Unchoose () {
		// Chosen stays true after a press until this is called.
		chosen = false;
	}
}
