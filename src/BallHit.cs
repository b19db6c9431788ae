/*
 * Handles a thrown ball's collisions. A player ball that touches a Life object heals the player by
 * 1 and removes that object. A ball that hits an enemy ball scores 5 and keeps flying. A hit on
 * anything else spawns short-lived particles and deactivates the ball. Each sound is played on a
 * temporary GameObject, so it keeps playing after the ball is gone.
 */
using UnityEngine;

public class BallHit : MonoBehaviour {
    public GameObject hitParticlesPrefab;
    public AudioClip soundHit;
    public AudioClip lifeHit;
    public AudioClip ballDeflect;
    public int damage = 1;

    private void OnCollisionEnter2D(Collision2D other) {

        if (other.gameObject.tag == "Life" && tag == "PlayerBall") {
            PlayClipAtPosition(lifeHit, gameObject.transform.position);
            Player.instance.IncreaseHealth(1);
            Destroy(other.gameObject);
        }


        // This check is separate from the Life check, so a Life hit also falls into the else
        // branch and deactivates the ball.
        if (other.gameObject.tag == "EnemyBall") {
            PlayClipAtPosition(ballDeflect, gameObject.transform.position);
            GameController.instance.IncreaseScore(5);
        }
        else {
            GameObject particles = Instantiate(hitParticlesPrefab, transform.position, hitParticlesPrefab.transform.rotation);
            particles.GetComponent<ParticleSystem>().Play();
            // The particle instance is removed after half a second whether or not it has finished
            // playing.
            Destroy(particles, .5f);
            gameObject.SetActive(false);
            PlayClipAtPosition(soundHit, gameObject.transform.position);
        }

    }

    /// <summary>
    /// soundClip must be assigned, since its length sets when the temporary object is destroyed.
    /// </summary>
    AudioSource PlayClipAtPosition(AudioClip soundClip, Vector3 pos) {
        GameObject tempGO = new GameObject("TempAudio"); // create the temp object
        tempGO.transform.position = pos; // set its position
        AudioSource aSource = tempGO.AddComponent<AudioSource>();// add an audio source
        aSource.clip = soundClip; // define the clip
        aSource.Play(); // start the sound
        Destroy(tempGO, soundClip.length); // destroy object after clip duration
        return aSource; // return the AudioSource reference
    }
}
