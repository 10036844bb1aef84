/*
 * Shrinks a sprite along one axis to show remaining time or a set percentage. The first Reset runs
 * Init, which anchors the sprite at the chosen edge and keeps the texture, then calls Reset again
 * to restore the full sprite. In Time mode Update counts timeLeft down and rebuilds the sprite
 * each frame from the full texture. In Percent mode only SetPercentage changes the size. OutOfTime
 * can only be true in Time mode.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

    public enum PivotArea { Bottom, Top, Left, Right };
    public enum ProgressMode { Time, Percent };

    /// <summary>
    /// Half the sprite's pixel size in world units at 0.01 units per pixel: a 200-pixel-tall sprite
    /// moves 200 × 0.005 = 1 unit.
    /// </summary>
    private const float UnitToPixelsHalved = .005f;
    private Vector2 pivot;
    public PivotArea MyPivotArea;
    public ProgressMode MyProgressMode;
    public float TargetTime;
    private float timeLeft;

    private Texture2D texture;
    private float percent;
    private bool isPaused;
    public bool StartPaused;
    private bool initialized = false;

    public bool OutOfTime { get { return MyProgressMode == ProgressMode.Time && timeLeft <= 0; } }
    public bool IsPaused { get { return isPaused; } }
    public float TimeLeft { get { return timeLeft; } }

    SpriteRenderer spriteRenderer;
    private Sprite builtSprite;
    
	void Start ()
    {
        if (StartPaused) { isPaused = true; }
    }

    /// <summary>
    /// Moving the object by half the sprite size toward the pivot edge keeps that edge where it was
    /// once the pivot moves from the centre to the edge. SetImageSize reads texture, which is set
    /// only here, so Reset must run before a Time-mode bar is unpaused.
    /// </summary>
    void Init()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        texture = spriteRenderer.sprite.texture;

        switch (MyPivotArea)
        {
            case PivotArea.Bottom:
                pivot = new Vector2(0.5f, 0);
                spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x, spriteRenderer.transform.position.y - spriteRenderer.sprite.rect.height * UnitToPixelsHalved, spriteRenderer.transform.position.z);
                break;
            case PivotArea.Top:
                pivot = new Vector2(0.5f, 1);
                spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x, spriteRenderer.transform.position.y + spriteRenderer.sprite.rect.height * UnitToPixelsHalved, spriteRenderer.transform.position.z);
                break;
            case PivotArea.Left:
                pivot = new Vector2(0.0f, 0.5f);
                spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x - spriteRenderer.sprite.rect.width * UnitToPixelsHalved, spriteRenderer.transform.position.y, spriteRenderer.transform.position.z);
                break;
            case PivotArea.Right:
                pivot = new Vector2(1.0f, 0.5f);
                spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x + spriteRenderer.sprite.rect.width * UnitToPixelsHalved, spriteRenderer.transform.position.y, spriteRenderer.transform.position.z);
                break;
        }
        initialized = true;
        Reset();
    }

	// Update is called once per frame
	void Update ()
    {
        if (MyProgressMode == ProgressMode.Time && !isPaused)
        {
            timeLeft -= Time.deltaTime;

            // Example: TargetTime 60 and timeLeft 15 give a percent of 0.25. A negative timeLeft
            // clamps to 0, and bonus time that pushes timeLeft past TargetTime clamps to 1.
            percent = Mathf.Clamp(timeLeft / TargetTime, 0, 1);

            SetImageSize();
        }
	}

    /// <summary>
    /// Builds a new sprite from the stored full texture each call, so the size always scales from
    /// the original rect, and destroys the one it built the call before.
    /// </summary>
    private void SetImageSize()
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        Rect rect = spriteRenderer.sprite.rect;
        switch (MyPivotArea)
        {
            case PivotArea.Bottom:
            case PivotArea.Top:
                // Size scales from the full texture, not from the current rect: a 400-pixel-tall
                // texture at 0.25 gives height 100, and the pivot keeps the anchored edge fixed.
                rect.height = texture.height * percent;
                break;
            case PivotArea.Left:
            case PivotArea.Right:
                rect.width = texture.width * percent;
                break;
        }

        Sprite oldSprite = builtSprite;
        builtSprite = spriteRenderer.sprite = Sprite.Create(texture, rect, pivot);
        if (oldSprite != null) { Destroy(oldSprite); }
    }

    public void AddTime(float timeIn)
    {
        // No upper limit: with TargetTime 60, timeLeft 58 plus 5 becomes 63, and the bar stays
        // full until it drops below 60.
        timeLeft += timeIn;
    }

    public void SetPercentage(float percentIn)
    {
        percent = Mathf.Clamp(percentIn, 0.0f, 1.0f);
        SetImageSize();
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Unpause()
    {
        isPaused = false;
    }

    public void Reset()
    {
        // The first call runs Init, which sets initialized and calls back into Reset, so one call
        // both initializes and resets.
        if (!initialized)
        {
            Init();
            return;
        }
        if (StartPaused) { isPaused = true; }
        timeLeft = TargetTime;
        spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        spriteRenderer.sprite = Sprite.Create(texture, spriteRenderer.sprite.rect, pivot);
    }

    public void SetTargetTime(float timeIn)
    {
        TargetTime = timeIn;
        timeLeft = timeIn;
    }
}
