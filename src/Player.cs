/*
 * Reads the player's upgradeable stats from PlayerPrefs and turns single-finger drags into aimed
 * throws. It also runs the health bar, death and the barrage power-up. The touch-start point fp
 * and the current point lp rotate the body and draw a line between two markers. On release, a long
 * enough drag or a barrage tap calls ThrowBall. The throwable flag, reset by a delayed Invoke,
 * sets the firing rate. Barrage changes speed, fire rate and aiming for a set time, and a
 * countdown runs on its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Singleton reached by other scripts. Awake destroys any later duplicate.
    /// </summary>
    public static Player instance;
    public int health;
    public int ballSpeed;
    public int ballMass;
    public float upperBodyRotationSpeed = .2f;

    /// <summary>
    /// Seconds before another throw is allowed. It comes from saved prefs and drops to 0.1 while
    /// barrage is active.
    /// </summary>
    float delayBetweenShots;
    public Animator anim;
    public AudioClip[] soundsDeath;
    public AudioClip soundBarrageActivated;
    public Transform projectileTransform;
    public GameObject projectile;
    public GameObject[] lives;
    public GameObject pnlBarrage;
    public GameObject dragStart, dragEnd;
    public Slider healthSlider;
    public Image imgSliderFill;
    LineRenderer line;
    public Button btnBarrage;
    Text txtCooldownTimer;
    float timer;


    Vector3 fp; //First finger position
    Vector3 lp;
    /// <summary>
    /// Pixel distance a touch must move to count as a drag. It is set in Start.
    /// </summary>
    float dragD;
    /// <summary>
    /// Multiplier on ballSpeed for the next throw, from 0 to 1.
    /// </summary>
    float dragValue;

    bool throwable = true;
    AudioSource audioS;
    bool barrage;

    float cooldownTime = 10;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Integer arithmetic gives 10% of the screen height, rounded down. For example, 1085
        // pixels gives 108.
        dragD = Screen.height * 10 / 100;
        health = PlayerPrefs.GetInt(PPKeys.keyHealth);
        ballSpeed = PlayerPrefs.GetInt(PPKeys.keyBallSpeed);
        delayBetweenShots = PlayerPrefs.GetFloat(PPKeys.keyAttackDelay);
        // Mass is set on the projectile prefab, so every ball instantiated from it inherits the
        // saved mass.
        projectile.GetComponent<Rigidbody2D>().mass = PlayerPrefs.GetInt(PPKeys.keyBallMass);
        audioS = GetComponent<AudioSource>();
        line = gameObject.AddComponent<LineRenderer>();
        line.startWidth = .02f;
        line.endWidth = .02f;
        line.startColor = Color.cyan;
        line.endColor = Color.blue;
        line.positionCount = 2;
        // The maximum is fixed at the starting health. Later increases can push health above it,
        // but the slider shows no more than full.
        healthSlider.maxValue = health;
        setSliderValue();
        // Matches the button lockout: the barrage lasts its saved duration, and the button comes
        // back 10 seconds after that.
        cooldownTime = PlayerPrefs.GetInt(PPKeys.keyBarrageDuration) + 10;
    }

    void Update()
    {
        // txtCooldownTimer is only assigned in EnableBarrage. The timer stays 0 until then, so
        // this line never runs before that.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            txtCooldownTimer.text  = Mathf.Round(timer).ToString();
        }

        // Only a single touch is handled. Two or more fingers are ignored.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                fp = touch.position; //Get first finger position
                lp = touch.position; //Resol end position same as first finger  
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                dragStart.SetActive(true);
                // A depth of 10 puts the marker 10 units in front of the camera.
                dragStart.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(fp.x, fp.y, 10)); ;
                lp = touch.position;//Get finger position
                dragEnd.SetActive(true);
                dragEnd.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(lp.x, lp.y, 10));
                line.SetPosition(0, dragStart.transform.position);
                line.SetPosition(1, dragEnd.transform.position);
                line.enabled = true;

                if (!barrage)
                {
                    //Change player rotation depeding on finger position
                    Vector3 dir = -(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0) - new Vector3(fp.x, fp.y, 0));
                    dir.Normalize();
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    angle = Mathf.Clamp(angle, -40, 53);
                    transform.rotation = Quaternion.Euler(0, 0, angle * upperBodyRotationSpeed);
                }
                else
                {
                    // During barrage, the player aims toward the finger's world position instead
                    // of away from the drag.
                    Vector3 dir = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0)) - transform.position;
                    dir.Normalize();
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    angle = Mathf.Clamp(angle, -40, 53);
                    transform.rotation = Quaternion.Euler(0, 0, angle * upperBodyRotationSpeed);
                }
            }

            if (Input.GetMouseButtonDown(0) || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                lp = touch.position;  //last touch position

                // A drag is more than dragD on either axis, but power comes only from horizontal
                // distance. For example, dx = 200 pixels gives 0.5, so at speed 20 the ball leaves
                // at 10. A mostly vertical drag throws weakly.
                if (Mathf.Abs(lp.x - fp.x) > dragD || Mathf.Abs(lp.y - fp.y) > dragD)
                {
                    //It's a drag
                    dragValue = Mathf.Abs(lp.x - fp.x) / 400f;
                    dragValue = Mathf.Clamp(dragValue, 0f, .9f);
                  
                    ThrowBall();

                }
                else
                {
                    //It's a tap as the drag distance is less than 10% of the screen height
                    if (barrage)
                    {
                        // Taps fire only during barrage, at full multiplier.
                        dragValue = 1.0f;
                        ThrowBall();
                    }
                }
                dragStart.SetActive(false);
                dragEnd.SetActive(false);
                line.enabled = false;
            }
        }
    }

    public void Die()
    {
        // Die disables this below, so a hit in the 2 seconds before destruction doesn't end the game again.
        if (!enabled)
            return;
        // All objects tagged Enemy are hidden before the game ends.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject obj in objs)
        {
            obj.SetActive(false);
        }
        GameController.instance.EndGame();
        if (audioS != null)
        {
            audioS.pitch = .9f;
            audioS.clip = soundsDeath[Random.Range(0, soundsDeath.Length)];
            audioS.Play();
        }
        pnlBarrage.SetActive(false);
        if (gameObject != null)
            this.enabled = false;
        // The delay lets the death sound play before the object is removed.
        Destroy(gameObject, 2);
    }

    void ThrowBall()
    {
        if (throwable)
        {
            anim.SetTrigger("Throw");
            // This blocks further throws until ChangeThrowableState flips the flag back. Only one
            // such Invoke can be pending at a time.
            throwable = false;

            GameObject proj = Instantiate(projectile, projectileTransform.position, projectileTransform.rotation);
            // The ball flies along the spawn point's local right axis.
            proj.GetComponent<Rigidbody2D>().velocity = projectileTransform.right * ballSpeed * dragValue;

            audioS.Play();
            Invoke("ChangeThrowableState", delayBetweenShots);
            if (proj != null)
                Destroy(proj, 2);
        }
    }

    void ChangeThrowableState()
    {
        throwable = !throwable;
    }

    public void IncreaseHealth(int ammount)
    {
        health += ammount;
        setSliderValue();
    }

    public void ReduceHealth(int ammount)
    {
        // Health is floored at 0. Death is not triggered here.
        health -= ammount;
        if (health < 0)
            health = 0;
        setSliderValue();

    }

    void setSliderValue()
    {
        healthSlider.value = health;
        // The colour bands are fractions of the starting health. With a maximum of 3, health 1 is
        // red (below 1.2), 2 is yellow (below 2.25) and 3 is green.
        if (health < .4 * healthSlider.maxValue)
        {
            imgSliderFill.color = Color.red;
        }
        else if (health < .75 * healthSlider.maxValue)
        {
            imgSliderFill.color = Color.yellow;
        }
        else
        {
            imgSliderFill.color = Color.green;
        }
    }


    public void EnableBarrage(GameObject btnBarrage)
    {
        // Calls made while barrage is already on do nothing.
        if (!barrage)
        {
            barrage = true;
            delayBetweenShots = .1f;
            ballSpeed = 27;

            pnlBarrage.SetActive(true);
            AudioSource.PlayClipAtPoint(soundBarrageActivated, transform.position);


            // The parameter hides the field. The pressed button is stored so ActivateBarrageBtn
            // can re-enable it.
            this.btnBarrage = btnBarrage.GetComponent<Button>();
            this.btnBarrage.interactable = false;
            txtCooldownTimer = btnBarrage.GetComponentInChildren<Text>();
            txtCooldownTimer.enabled = true;
            timer = cooldownTime;
            txtCooldownTimer.text = timer.ToString();

            // DisableBarrage runs after the saved duration in seconds.
            Invoke("DisableBarrage", PlayerPrefs.GetInt(PPKeys.keyBarrageDuration));

        }

    }
    void DisableBarrage()
    {
        barrage = false;
        Invoke("ActivateBarrageBtn", 10);

        pnlBarrage.SetActive(false);

        // Normal values are read again from prefs, not restored from what was in use before.
        ballSpeed = PlayerPrefs.GetInt(PPKeys.keyBallSpeed);
        delayBetweenShots = PlayerPrefs.GetFloat(PPKeys.keyAttackDelay);
    }
    void ActivateBarrageBtn()
    {
        btnBarrage.interactable = true;
        txtCooldownTimer.enabled = false;

    }
}
