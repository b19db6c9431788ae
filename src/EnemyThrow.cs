/*
 * Drives an enemy thrower on a timer. One throw fires 1.9 seconds after Start, and each ThrowBall
 * schedules the next 2.5 seconds later. Each throw aims the body at the tagged Player and spawns a
 * projectile along the negative right axis of projectileTransform. EnemyDie disables the
 * component, which calls OnDisable, cancels all pending Invokes and so stops the loop.
 */
using UnityEngine;

public class EnemyThrow : MonoBehaviour {

    public float throwSpeed = 20;
    public float upperBodyRotationSpeed = 0.2f;
    public Animator anim;
    public Transform projectileTransform;
    public GameObject projectile;
    public AudioSource audioS;
    public AudioClip[] soundsDeath;

    GameObject player;
    /// <summary>
    /// Cleared by a throw and toggled back 0.5 seconds later by ChangeThrowableState, well before
    /// the next throw is scheduled.
    /// </summary>
    bool throwable = true;

    // Use this for initialization
    void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
        Invoke("ThrowBall", 1.9f);
    }


    void RotateBody() {
        if (player == null) {
            return;
        }
        // The random 0.7 to 2.1 lift aims above the player's pivot and varies the aim from throw
        // to throw.
        Vector3 dir = player.transform.position - transform.position + new Vector3(0, Random.Range(0.7f, 2.1f), 0);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        Vector3 vector3 = transform.rotation.eulerAngles;
        // The 180-degree turn points this transform's right axis away from the player, so the
        // negative right axis used for the throw points at the aim point. For example, dir (5, 1)
        // gives about 11.3°, which becomes 191.3°.
        vector3 = new Vector3(vector3.x, vector3.y, vector3.z + 180);
        transform.rotation = Quaternion.Euler(vector3);
    }

    void ThrowBall() {

        RotateBody();



        if (throwable) {
            anim.SetTrigger("Throw"); //- triggers animation component
            throwable = false; //prevents another throw if one is already active
            GameObject arrow = Instantiate(projectile, projectileTransform.position, projectileTransform.rotation);
            arrow.GetComponent<Rigidbody2D>().velocity = -projectileTransform.right * throwSpeed;
            if (audioS != null) {
                audioS.Play();
            }
            Invoke("ChangeThrowableState", 0.5f);
            if (arrow != null) {
                Destroy(arrow, 2);
            }
        }
        // Scheduled outside the if, so the loop keeps running even when a throw is skipped.
        Invoke("ThrowBall", 2.5f);
    }

    private void OnDisable() {
        CancelInvoke();
    }

    //Called from callback
    void ChangeThrowableState() {
        // This toggles instead of setting true, so it relies on exactly one pending call after
        // each throw.
        throwable = !throwable;
    }

    public void EnemyDie() {
        SpawnEnemies.instance.StartSpawn();
        anim.enabled = false;
        enabled = false;
        audioS.clip = soundsDeath[Random.Range(0, soundsDeath.Length)];
        audioS.pitch = 0.9f;
        audioS.volume = 0.5f;
        audioS.Play();
        // The body is assumed to sit under a parent object. That parent is removed after 2
        // seconds, which gives the death sound time to play.
        Destroy(transform.parent.gameObject, 2);
    }
}
