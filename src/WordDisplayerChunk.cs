/*
 * Drives a single word tile. Start plays "newchunk"; SetKana shows the kana from
 * GlobalJapanese.KanaList, and SetBackground picks a sprite by ChunkState. Die plays "tiledie",
 * and Update sets Dead once that animation stops, which WordDisplayer polls.
 */
using UnityEngine;

public class WordDisplayerChunk : MonoBehaviour {

    private bool dying = false;
    private bool dead = false;
    private Transform tileKanaTransform;
    private TextMesh tileKanaText;

    public bool Dead { get
        {
            return dead;
        } }

	// Use this for initialization
	void Start () {
        animation.Play("newchunk");
	}
	
	// Update is called once per frame
	void Update () {
        if (dying)
        {
            // Re-evaluated every frame while dying, so Dead turns true on the first frame
            // "tiledie" is no longer playing.
            dead = !animation.IsPlaying("tiledie");
        }
	}

    public void Die()
    {
        dying = true;
        animation.Play("tiledie");
    }

    public void SetPosition(float x, float y)
    {
        transform.position = new Vector2(x,y);
    }

    public void SetKana(int kanaID, bool small)
    {
        // The lookup runs on the first call and is cached, because SetKana is called right after
        // Instantiate.
        if (tileKanaText == null)
        {
            tileKanaTransform = transform.FindChild("Tile Kana");
            tileKanaText = tileKanaTransform.GetComponent<TextMesh>();
        }
        tileKanaText.text = GlobalJapanese.KanaList[kanaID];
        // A small kana is shifted 0.1 left and down and scaled to 0.65, so it sits low in the
        // tile.
        if (small)
        {
            Vector3 pos = tileKanaTransform.position;
            pos.x -= 0.1f;
            pos.y -= 0.1f;
            tileKanaTransform.position = pos;
            tileKanaTransform.localScale = new Vector3(0.65f, 0.65f);
        }
    }

    public void SetBackground(WordDisplayer.ChunkState backID)
    {
        var setter = GetComponent<SetSprite>();
        setter.SetTheSprite((int)backID);
    }
}
