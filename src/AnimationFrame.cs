/*
 * Holds one animation frame: the sprite to show and its length.
 */
using UnityEngine;

[System.Serializable]
public struct AnimationFrame
{
    [SerializeField]
    public float Length;
    [SerializeField]
    public Sprite FrameImage;
}
