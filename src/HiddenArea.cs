/*
 * Fades this renderer's materials down to a lower alpha while a Player-tagged collider is inside
 * the trigger, and back to full on exit, by tweening one shared alpha value.
 */
using UnityEngine;
using DG.Tweening;
//rend la zone caché quand le joueur passe derriere
//utilise les tweens
//sert pour les feuillages
public class HiddenArea : MonoBehaviour {
    Material [] mats;
    float alpha = 1;
    [Range(0,1)]
    public float hideTo =0.4f;
    public float hideSpeed = 4;
    public float showSpeed = 1;

	// Use this for initialization
	void Start () {
        // Renderer.materials returns instances for this renderer, so the fade does not touch other
        // objects that share the material.
        mats = GetComponent<Renderer>().materials;
	}

    void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag("Player")) {
            Hide();
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Show();
        }
    }
    void Hide() {

        // Killing the running tween with this object's id lets a hide cut off a show, or the
        // reverse, and carry on from the current alpha.
        DOTween.Kill("HiddenAreaAlpha" + gameObject.GetInstanceID(), false);
        // SetSpeedBased makes hideSpeed a rate in alpha per second rather than a duration: going
        // from 1 to 0.4 at speed 4 takes 0.15 s.
        DOTween.To(()=> alpha , x => { updateAlpha(x); }, hideTo, hideSpeed).SetSpeedBased().SetEase(Ease.InOutSine).SetId("HiddenAreaAlpha" + gameObject.GetInstanceID());
    }
    void Show()
    {
        DOTween.Kill("HiddenAreaAlpha" + gameObject.GetInstanceID(),false);
        DOTween.To(() => alpha, x => { updateAlpha(x); }, 1, showSpeed).SetSpeedBased().SetEase(Ease.InOutSine).SetId("HiddenAreaAlpha"+gameObject.GetInstanceID());
        
    }
    void updateAlpha(float val) {
        alpha = val;
        foreach (Material m in mats) {
            Color c = m.color;
            c.a = alpha;
            m.color = c;
        }
    }
}
