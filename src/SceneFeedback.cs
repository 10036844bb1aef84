/*
 * Handles the feedback prompt. A Scene-type button sets the target scene, sends the leavers off
 * and loads the scene after 0.4 s. A Function-type button calls the private method named by its
 * target: GiveFeedback or RefuseFeedback stores a choice and then changes scene.
 */
using UnityEngine;

public class SceneFeedback : MonoBehaviour 
{
    public GameObject[] Leavers;
    public GameObject[] Buttons;

    private bool dying = false;
    /// <summary>
    /// Function buttons never set targetScene, so this default is the scene they lead to.
    /// </summary>
    private string targetScene = "Match-3";
	
	void Update () {
        if (dying) { return; }

        for (int i = 0; i < Buttons.Length; i++)
        {
            ButtonControl bc = Buttons[i].GetComponent<ButtonControl>();
            if (bc.Chosen)
            {
                if (bc.MyTargetType == ButtonControl.TargetType.Scene)
                {
                    targetScene = bc.MyTarget;
                    PrepSceneChange();
                }
                else if (bc.MyTargetType == ButtonControl.TargetType.Function)
                {
                    // Invoke looks the method up by name on this class. Unchoose stops the same
                    // button from firing again next frame.
                    Invoke(bc.MyTarget, 0.0f);
                    bc.Unchoose();
                }
            }
        }
	}
    private void PrepSceneChange()
    {
        for (int j = 0; j < Leavers.Length; j++)
        {
            Leavers[j].GetComponent<EnterAndLeave>().Leave();
        }

        dying = true;
        Invoke("ChangeScene", 0.4f);
    }
    private void ChangeScene()
    {
        Application.LoadLevel(targetScene);
    }

    private void GiveFeedback()
    {
        // SceneScore only checks whether this key exists, so storing 1 or -1 both stop the prompt.
        PlayerPrefs.SetInt("FeedbackGiven", 1);
        Application.OpenURL("http://studio.example/feedback/index.php?game=KanaMatch&v=" + GlobalJapanese.Version);
        PrepSceneChange();
    }
    private void RefuseFeedback()
    {
        PlayerPrefs.SetInt("FeedbackGiven", -1);
        PrepSceneChange();
    }
}
