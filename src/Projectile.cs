using UnityEngine;

public class Projectile : MonoBehaviour
{
    public Rigidbody2D rigid;
    public int speed = 2;

    void Start()
    {

        rigid = GetComponent<Rigidbody2D>();
        Vector3 velocity = rigid.velocity;
        // Set once at Start; velocity is in units per second, so speed 2 moves 2 units left each second.
        velocity.x = -speed;
        rigid.velocity = velocity;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // A player ball hit scores 2 and removes this after 0.2 seconds.
        if (col.tag == "PlayerBall")
        {
            GameController.instance.IncreaseScore(2);
            Destroy(gameObject, .2f);
        }
    }

    void Update()
    {
        
    }
}
