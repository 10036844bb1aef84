/*
 * Shows the results screen. Start sorts the current kana list, labels one button per kana and
 * fills two word panels with entries 0 and 1. It may switch the Play button to its secondary
 * target to prompt for feedback. Update plays a kana's sound when its button is clicked and
 * handles scene buttons by sending the leavers off and loading the target after 0.4 s. When
 * debugging is set, the N and M keys cycle through every kana and word.
 */
using UnityEngine;

public class SceneScore : MonoBehaviour {

    public GameObject[] Leavers;
    public GameObject[] Buttons;
    public GameObject PlayButton;
    public GameObject[] KanaButtons;
    public GameObject kanaSound;
    public GameObject Word1;
    public GameObject Word2;

    private bool dying = false;
    private KanaSounds myKanaSounds;

    private TextMesh Eng1, Kana1, Rom1;
    private TextMesh Eng2, Kana2, Rom2;

    private string targetScene = string.Empty;

    private bool debugging = false;
    private int debug_kana_offset = -1;
    private int debug_word_offset = -1;

	void Start () 
    {
        // Sorting in place reorders the shared list, so buttons show kana in ascending ID order.
        // The list needs at least as many entries as there are KanaButtons.
        GlobalJapanese.CurrentKanaList.Sort();
        for (int i = 0; i < KanaButtons.Length; i++)
        {
            KanaButtons[i].GetComponent<KanaButton>().SetKana(GlobalJapanese.CurrentKanaList[i]);
        }
        myKanaSounds = ((GameObject)Instantiate(kanaSound)).GetComponent<KanaSounds>();

        Eng1 = Word1.transform.FindChild("English").GetComponent<TextMesh>();
        Kana1 = Word1.transform.FindChild("Kana").GetComponent<TextMesh>();
        Rom1 = Word1.transform.FindChild("Romaji").GetComponent<TextMesh>();

        Eng2 = Word2.transform.FindChild("English").GetComponent<TextMesh>();
        Kana2 = Word2.transform.FindChild("Kana").GetComponent<TextMesh>();
        Rom2 = Word2.transform.FindChild("Romaji").GetComponent<TextMesh>();

        Eng1.text = GlobalJapanese.GetEnglish(0);
        Eng2.text = GlobalJapanese.GetEnglish(1);
        Rom1.text = GlobalJapanese.GetRomaji(0);
        Rom2.text = GlobalJapanese.GetRomaji(1);
        Kana1.text = GlobalJapanese.GetKana(0);
        Kana2.text = GlobalJapanese.GetKana(1);

        // Any stored FeedbackGiven value, 1 or -1 from the feedback scene, stops the prompt for
        // good.
        if (!PlayerPrefs.HasKey("FeedbackGiven"))
        {
            // A missing Rounds key reads as 0. Rounds 5, 15 or 25 qualify (15 % 10 = 5), while 10
            // or 20 do not.
            if (PlayerPrefs.GetInt("Rounds") == 5 || PlayerPrefs.GetInt("Rounds") % 10 == 5)
            {
                PlayButton.GetComponent<ButtonControl>().UseSecondary = true;
            }
        }
	}
	
	void Update () {
        if (dying) { return; }

        // do the button audio test
        for (int i = 0; i < KanaButtons.Length; i++)
        {
            KanaButton kb = KanaButtons[i].GetComponent<KanaButton>();
            if (kb.Chosen == true)
            {
                audio.PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[kb.KanaID]));
                // Clearing Chosen makes each click play its sound once.
                kb.Chosen = false;
            }
        }

        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetComponent<ButtonControl>().Chosen)
            {
                targetScene = Buttons[i].GetComponent<ButtonControl>().MyTarget;

                for (int j = 0; j < Leavers.Length; j++)
                {
                    Leavers[j].GetComponent<EnterAndLeave>().Leave();
                }

                dying = true;
                Invoke("ChangeScene", 0.4f);

                // Only the first chosen button is acted on; dying blocks the others on later
                // frames.
                return;
            }
        }

        if (debugging)
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                for (int i = 0; i < KanaButtons.Length; i++)
                {
                    // Wraps before incrementing: at the last index the offset becomes -1, so ++
                    // yields 0. Each N press gives the buttons consecutive kana; three buttons
                    // from -1 show 0, 1 and 2.
                    if (debug_kana_offset == GlobalJapanese.KanaList.Length - 1) { debug_kana_offset = -1; }
                    KanaButtons[i].GetComponent<KanaButton>().SetKana(++debug_kana_offset);
                }
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                // Each M press shows the next two words in the full word list, wrapping after the
                // last one for each panel separately.
                if (debug_word_offset == GlobalJapanese.AllWordListLength - 1) { debug_word_offset = -1; }
                debug_word_offset++;
                Eng1.text = GlobalJapanese.GetGlobalEnglish(debug_word_offset);
                Rom1.text = GlobalJapanese.GetGlobalRomaji(debug_word_offset);
                Kana1.text = GlobalJapanese.GetGlobalKana(debug_word_offset);
                if (debug_word_offset == GlobalJapanese.AllWordListLength - 1) { debug_word_offset = -1; }
                debug_word_offset++;
                Eng2.text = GlobalJapanese.GetGlobalEnglish(debug_word_offset);
                Rom2.text = GlobalJapanese.GetGlobalRomaji(debug_word_offset);
                Kana2.text = GlobalJapanese.GetGlobalKana(debug_word_offset);
            }
        }
	}

    private void ChangeScene()
    {
        Application.LoadLevel(targetScene);
    }
}
