/*
 * A cloud platform that reacts to a character controller. Landing restarts the "landing" tween and
 * each child sprite's "fadeOut" tween, and leaving plays fadeOut backwards while the cloud is on.
 * Disappear moves the object to layer 0, scales the model out and calls Reappear 2.5 s later.
 * Reappear restores the layer saved in Awake, scales the model back and resets sprite alpha.
 */
using DG.Tweening;
using UnityEngine;

public class bounceCloud : MonoBehaviour
{
    private SpriteRenderer[] children;
    private SliderJoint2D slider;
    private int layerNb;
    private bool isTurnedOn = true;
    private Transform model;

    private void Awake()
    {
		


        slider = GetComponent<SliderJoint2D>();

        if (slider)
        {
            // Taken from this object's position once in Awake, so the slider anchor stays where
            // the cloud started.
            slider.connectedAnchor = new Vector2(transform.position.x, transform.position.y);
        }

        children = GetComponentsInChildren<SpriteRenderer>();
        layerNb = gameObject.layer;
        model = transform.Find("model");
    }


    private void ControllerEnter2D(CharacterController2D controller)
    {
        if (GetComponent<DOTweenAnimation>())
            GetComponent<DOTweenAnimation>().DORestartById("landing");
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].GetComponent<DOTweenAnimation>() != null)
            {
                children[i].GetComponent<DOTweenAnimation>().DORestartById("fadeOut");
            }
        }
    }

    private void ControllerExit2D(CharacterController2D controller)
    {
        if (isTurnedOn)
        {
            var anims = GetComponentsInChildren<DOTweenAnimation>(); 
            foreach (var anim in anims)
            {
                if (anim.id == "fadeOut")//get the fadeOut animation and play it backwards
                {
                    anim.DOPlayBackwards();
                }
            }
        }
    }

    public void Disappear()
    {
        isTurnedOn = false;
        // Layer 0 is set while hidden; the layer saved in Awake is restored by Reappear.
        gameObject.layer = 0;
        model.GetComponent<DOTweenAnimation>().DORestartById("ScaleOut");
        Invoke("Reappear", 2.5f);
    }

    public void Reappear()
    {
        gameObject.layer = layerNb;
        model.GetComponent<DOTweenAnimation>().DORestartById("ScaleBack");
        isTurnedOn = true;
        // Exits while the cloud is off skip the backwards fade, so alpha is forced back to 1 here
        // for every sprite.
        foreach (var spriteRenderer in children)
        {
            var color = spriteRenderer.color;
            color.a = 1;
            spriteRenderer.color = color;
        }
    }
}
