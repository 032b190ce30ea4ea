/*
 * Plays frame-based sprite animations on a SpriteRenderer, looking them up by name in its own
 * list. Start finds the renderer and plays the default animation. Update advances frames by their
 * lengths and either loops or chains into the next animation. SetAnimation also handles the
 * special names KILL_ME and STOP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimationController : MonoBehaviour
{
    [SerializeField] public List<SpriteAnimation> Animations;
    public string DefaultAnimation;


    public SpriteAnimation currentAnimation;
    float frameElapsedTime = 0f;
    int frameNum = 0;


    [SerializeField] SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // Looks through children, then the object itself; without a renderer the component
        // disables itself.
        if (spriteRenderer == null)
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            Debug.LogError("No Sprite Renderer Found!");
            enabled = false;
            return;
        }
        if (DefaultAnimation == null || DefaultAnimation == "")
        {
            return; //return if there is no default animsetting
        }
        SetAnimation(DefaultAnimation);
    }

    // Update is called once per frame
    void Update()
    {
        if (currentAnimation == null || !GameData.DoUpdates)
            return;

        // Frame lengths are in milliseconds and the excess carries over, so a 100 ms frame at 120
        // ms elapsed advances with 20 ms left. At most one frame advances per Update.
        frameElapsedTime += Time.deltaTime * 1000f;
        if (frameElapsedTime > currentAnimation.AnimationFrames[frameNum].Length)
        {
            frameElapsedTime -= currentAnimation.AnimationFrames[frameNum].Length;
            frameNum++;
            // At the end it chains to NextAnimation unless that is N/A or names itself; otherwise
            // it wraps to frame 0.
            if (frameNum == currentAnimation.AnimationFrames.Count && currentAnimation.NextAnimation != "N/A" && currentAnimation.NextAnimation != currentAnimation.Name)
            {
                SetAnimation(currentAnimation.NextAnimation);
            }
            else
            {
                frameNum = frameNum % currentAnimation.AnimationFrames.Count;
            }
            // SetAnimation may have cleared currentAnimation (KILL_ME or a name not found), hence
            // the null check.
            if (currentAnimation != null)
                spriteRenderer.sprite = currentAnimation.AnimationFrames[frameNum].FrameImage;
            else
                spriteRenderer.sprite = null;
        }
    }

    public string CurrentAnimation()
    {
        if (currentAnimation == null)
            return "N/A";
        return currentAnimation.Name;
    }

    public void SetAnimation(string animName)
    {
        // KILL_ME destroys the object instead of playing anything.
        if (animName == "KILL_ME")
        {
            Destroy(gameObject);
            currentAnimation = null;
            return;
        }
        // Requesting the animation already playing does nothing, so repeated calls don't restart
        // it.
        if ((currentAnimation != null && currentAnimation.Name == animName) || spriteRenderer == null)
            return;
        SpriteAnimation newAnimation = null;
        foreach (var anim in Animations)
        {
            if (anim != null && anim.Name == animName)
            {
                newAnimation = anim;
                break;
            }
        }
        if (newAnimation == null)
        {
            // STOP, like any unknown name, blanks the sprite; only STOP goes unlogged.
            if (animName != "STOP")
                Debug.Log(string.Format("Failed to find animation: {0}", animName));
            spriteRenderer.sprite = null;
            currentAnimation = null;
            return;
        }
        currentAnimation = newAnimation;
        frameElapsedTime = 0f;
        frameNum = 0;
        spriteRenderer.sprite = currentAnimation.AnimationFrames[frameNum].FrameImage;
        // Overwrites the whole local scale, mirroring x with -1 for FlipH.
        transform.localScale = new Vector3(newAnimation.FlipH ? -1 : 1, 1, 1);
    }
}
