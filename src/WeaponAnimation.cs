/*
 * Crossfades to idle every frame and to a randomly chosen attack clip when AttackAnim runs.
 */
using UnityEngine;

public class WeaponAnimation : MonoBehaviour {
    public string[] attackAnimationName;
    public string idleAnimationName;
    
    // Use this for initialization
    void Start () {
        // A lower layer keeps the per-frame idle crossfade from fading out attacks.
        animation[idleAnimationName].layer = -1;
    }
    
    void AttackAnim() {
        animation.CrossFade(attackAnimationName[Random.Range(0, attackAnimationName.Length)], 0.1f);
    }
    
    void Update () {
        animation.CrossFade (idleAnimationName, 0.3f);
    }
}
