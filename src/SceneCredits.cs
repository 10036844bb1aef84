/*
 * Runs the credits screen. From 0.5 s on, AddCredit spawns the next list entry every 2 s. Entries
 * starting with '*' use the group prefab with the asterisk stripped, and all others, empty strings
 * included, use the person prefab. Update polls the buttons; the first chosen one sets the target
 * scene, sends the leavers and spawned credits off, and loads the scene after 0.5 s. The dying
 * flag stops this from repeating.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneCredits : MonoBehaviour {

    public GameObject[] Leavers;
    public GameObject[] Buttons;

    public GameObject CreditGroupBase;
    public GameObject CreditPersonBase;

    private bool dying = false;
    private int offset = 0;

    private string targetScene = string.Empty;
    private List<string> credits = new List<string>();
    private List<GameObject> floatingCredits = new List<GameObject>();

	void Start () 
    {
        // The first call comes 0.5 s later, so the list is filled by then even though it is
        // scheduled first.
        InvokeRepeating("AddCredit", 0.5f, 2.0f);
        credits.Add("*Developer");
        credits.Add("Alex Hart");
        credits.Add("http://studio.example");
        credits.Add(string.Empty);
        credits.Add("*Music");
        credits.Add("KAI from ");
        credits.Add("HURT RECORD");
        credits.Add("http://hurtrecord.com/");
        credits.Add("白し花が咲き");
        credits.Add(string.Empty);
        credits.Add("*Special Thanks");
        credits.Add("My Family");
        credits.Add("Sam Rivers");
        credits.Add("Dana Brooks");
        credits.Add("Jordan Lee");
        credits.Add("Casey Moore");
	}
	
	void Update ()
    {
        if (dying) { return; }

        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetComponent<ButtonControl>().Chosen)
            {
                targetScene = Buttons[i].GetComponent<ButtonControl>().MyTarget;

                for (int j = 0; j < Leavers.Length; j++)
                {
                    Leavers[j].GetComponent<EnterAndLeave>().Leave();
                }
                for (int j = 0; j < floatingCredits.Count; j++)
                {
                    // Skips spawned credits that have since been destroyed, which Unity compares
                    // as null.
                    if (floatingCredits[j] != null)
                    {
                        floatingCredits[j].GetComponent<EnterAndLeave>().Leave();
                    }
                }

                dying = true;
                Invoke("ChangeScene", 0.5f);

                return;
            }
        }
	}

    private void ChangeScene()
    {
        Application.LoadLevel(targetScene);
    }

    private void AddCredit()
    {
        // Once the list is exhausted the repeating call keeps firing but does nothing.
        if (offset >= credits.Count)
        {
            return;
        }
        GameObject creditText;
        if (credits[offset].StartsWith("*"))
        {
            creditText = (GameObject)Instantiate(CreditGroupBase);
            creditText.GetComponent<TextMesh>().text = credits[offset].Substring(1);
            offset++;
        }
        else
        {
            creditText = (GameObject)Instantiate(CreditPersonBase);
            creditText.GetComponent<TextMesh>().text = credits[offset];
            offset++;
        }
        floatingCredits.Add(creditText);
    }
}
