/*
 * Awards 2 points the first time a player ball enters this head trigger, then turns the trigger
 * off.
 */
using UnityEngine;

public class HeadShot : MonoBehaviour {


    private void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "PlayerBall") {
            GameController.instance.IncreaseScore(2);
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }

}
