/*
 * Runs a timed shield that is switched on and off by enabling its sprite and circle collider.
 * ActivateSphere locks the pressed button, shows a countdown on it, and schedules two Invokes: one
 * ends the shield and the other unlocks the button. While the collider is on, any object tagged
 * EnemyBall that touches it is destroyed with a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtectiveSphere : MonoBehaviour
{
    public AudioSource audioS;
    public AudioClip soundSphereEnabled;
    public AudioClip soundSphereHit;

    SpriteRenderer sprite;
    CircleCollider2D col;
    Button btnSphereActivate;
    Text txtCooldownTimer;
    float sphereDuration = 2;
    float timer;
    float cooldownTime = 10;
    void Start()
    {
        sprite = gameObject.GetComponent<SpriteRenderer>();
        col = gameObject.GetComponent<CircleCollider2D>();
        sprite.enabled = false;
        col.enabled = false;
        sphereDuration = PlayerPrefs.GetInt(PPKeys.keySphereDuration);
        // For example, a saved duration of 3 keeps the shield up for 3 seconds and unlocks the
        // button after 13.
        cooldownTime = sphereDuration + 10;

    }

    public void ActivateSphere(GameObject sender)
    {
        audioS.clip = soundSphereEnabled;
        audioS.Play();
        btnSphereActivate = sender.GetComponent<Button>();
        btnSphereActivate.interactable = false;
        txtCooldownTimer = sender.GetComponentInChildren<Text>();
        txtCooldownTimer.enabled = true;

        
        // Both Invokes are scheduled now and run on their own, so the shield ends well before the
        // button returns.
        Invoke("ActivateSphereBtn", cooldownTime);
        timer = cooldownTime;
        sprite.enabled = true;
        col.enabled = true;
        Invoke("DeactivateSphere", sphereDuration);
    }

    void DeactivateSphere()
    {

        sprite.enabled = false;
        col.enabled = false;
    }

    void ActivateSphereBtn()
    {
        btnSphereActivate.interactable = true;
        txtCooldownTimer.enabled = false;

    }

    private void OnTriggerEnter2D(Collider2D info)
    {
        if (info.tag == "EnemyBall")
        {
            audioS.clip = soundSphereHit;
            audioS.Play();
            Destroy(info.gameObject);
        }

    }

    void Update()
    {
        // txtCooldownTimer is assigned in ActivateSphere. The timer is 0 until then, so it is not
        // touched before that.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            txtCooldownTimer.text = string.Empty + Mathf.Round(timer);
        }
    }
}
