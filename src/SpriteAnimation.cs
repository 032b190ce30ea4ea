/*
 * Asset describing one sprite animation: its frames, horizontal flip, and the animation to switch
 * to at its end, where "N/A" means loop.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Animation", menuName = "Sprite Animation", order = 1)]
public class SpriteAnimation : ScriptableObject
{
    [SerializeField]
    public string Name;
    [SerializeField]
    public bool FlipH = false;
    [SerializeField]
    public string NextAnimation = "N/A";
    [SerializeField]
    public List<AnimationFrame> AnimationFrames = new List<AnimationFrame>();
}
