/*
 * Clickable kana tile: SetKana labels it by ID from the GlobalJapanese kana and romaji lists, and
 * a press followed by a release over the button sets Chosen, which the scene polls and clears.
 */
using UnityEngine;

public class KanaButton : MonoBehaviour {

    public int KanaID { get; set; }

    private bool enlarged = false;
    private bool chosen = false;
    public bool Chosen { 
        get { return chosen; } 
        set { chosen = value; } 
    }

	void Start () {
	}
	
	void Update()
    {
	}

    public void SetKana(int kanaID)
    {
        KanaID = kanaID;
        transform.FindChild("KanaText").GetComponent<TextMesh>().text = GlobalJapanese.KanaList[KanaID];
        transform.FindChild("RomajiText").GetComponent<TextMesh>().text = GlobalJapanese.RomajiList[KanaID];
    }

    void OnMouseDown()
    {
        animation.Play("button-squish");
        enlarged = true;
    }

    void OnMouseUpAsButton()
    {
        // enlarged gates the click: dragging off after pressing returns the button without
        // choosing it, so only a release over the pressed button counts.
        if (enlarged)
        {
            chosen = true;
            enlarged = false;
            animation.Play("button-return");
        }
    }

    void OnMouseExit()
    {
        if (enlarged)
        {
            enlarged = false;
            animation.Play("button-return"); 
        }
    }

}
