/*
 * Controls one pickup star's UI animation. Init caches the RectTransform and Animator and must run
 * before the other methods. Wake replays the animation from its start, and Sleep or
 * AnimationFinished park the star at anchored position (-800, -800).
 */
using UnityEngine;

public class PickupStar : MonoBehaviour
{
    
    AnimationState anim;
    Animator animator;

    RectTransform rect;
    public void Init()
    {
        rect = GetComponent<RectTransform>();
        animator = GetComponent<Animator>();
    }
    public void Wake()
    {
        animator.Play("PickupStarAnimation", 0, 0f	);
    }
    public void Sleep()
    {
        SetPos(new Vector2(-800, -800));
    }
    public void SetPos(Vector2 _pos)
    {
        rect.anchoredPosition = _pos;
    }
    public void AnimationFinished()
    {
        Sleep();
    }
}
