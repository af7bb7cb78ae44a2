/*
 * Shows a credits character that hides itself if its name matches the current character's display
 * name. Otherwise it waves goodbye after a random 0–5 s delay, at a random animation speed, and
 * keeps turning to face the player.
 */
using UnityEngine;
using System.Collections;

public class EndCreditsPNJ : MonoBehaviour {

	public string charName;
	private Animator anim;
	int goodbyeHash = Animator.StringToHash("GoodBye");
	IEnumerator Start () {
		anim = GetComponentInChildren<Animator>();

		if(StoreManager.instance.CurrentCharacter.displayName == charName)
		{
			gameObject.SetActive(false);
		}
		else
		{
			yield return new WaitForSeconds(Random.Range(0f,5f));
			anim.SetTrigger(goodbyeHash);
			anim.speed = Random.Range(0.8f,1.2f);
		}

		yield return null;
	}

	void Update ()
	{
		if(!Manager.MasterGame.player)
			return;
		Vector3 dir = Manager.MasterGame.player.transform.position - transform.position;
		// Flattening y limits the turn to a yaw about the vertical axis.
		dir.y = 0;
		transform.rotation = Quaternion.LookRotation(dir);
	}

}
