/*
 * Swaps a character between an animated body and a physics ragdoll and settles trigger hits. Every
 * child Rigidbody2D starts kinematic. An enemy struck by a player ball goes limp, dies and scores.
 * A player struck by an enemy ball loses that ball's damage and dies at zero health. A projectile
 * always kills the player.
 */
using UnityEngine;

public class OnHit : MonoBehaviour {
    void Start() {
        DisableRagdoll();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "PlayerBall" && tag == "Enemy")
        {
            EnableRdoll();
            GetComponentInChildren<EnemyThrow>().EnemyDie();
            // Turning off the box collider keeps a second ball from killing or scoring this enemy
            // again.
            GetComponent<BoxCollider2D>().enabled = false;
            GameController.instance.IncreaseScore(1);
            GameController.instance.IncreaseEnemies();
        }
        else if (other.tag == "EnemyBall")
        {


            if(tag == "Player")
            {
                print("Activated Player");
                // Health is only reduced while it is still positive, but death is checked again
                // afterwards, so a hit that brings health to 0 or below kills the player on the
                // same hit.
                if (Player.instance.health > 0)
                {
                    Player.instance.ReduceHealth(other.GetComponent<BallHit>().damage);
                }

                if (Player.instance.health <= 0)
                {
                    EnableRdoll();
                    Player.instance.Die();
                }
            }

        }
        else if (other.tag == "Projectile" && tag == "Player")
        {
            // The ragdoll and Die follow whatever health remains after this reduction.
            Player.instance.ReduceHealth(10);
            EnableRdoll();
            Player.instance.Die();
        }
    }



    void DisableRagdoll()
    {
        // GetComponentsInChildren also returns this object's own Rigidbody2D, so the root is
        // frozen too.
        Rigidbody2D[] rbs = GetComponentsInChildren<Rigidbody2D>();
        foreach (var rb in rbs)
        {
            rb.isKinematic = true;
        }
    }
    

    public void EnableRdoll()
    {
        Rigidbody2D[] rbs = GetComponentsInChildren<Rigidbody2D>();
        foreach (var rb in rbs)
        {
            rb.isKinematic = false;
        }
    }
}
