/*
 * Pickup that changes a tank's bullet type to ItemNo when a bullet hits it, either as a 2D trigger
 * or through a particle collision. In the offline and tutorial modes it applies the change and
 * destroys itself and the bullet directly. In networked play both the change and the removal go
 * through MultiManager, with 0 or 1 telling ItemDestroy which kind of hit it was.
 */
using UnityEngine.Networking;
using UnityEngine;

public class ItemBullet : NetworkBehaviour
{
    public int ItemNo;


    void Start()
    {

    }

    void Update ()
    {

    }

    void OnTriggerEnter2D (Collider2D c)
    {
        var bullet = c.GetComponent<Bullet> ();

        ChangeBulletAction (bullet);
        // OffNetwork and WaitBattle_CPU (the tutorial) are the local modes; otherwise removal is
        // routed through MultiManager so both peers stay in step.
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            Destroy (c.gameObject);
            Destroy (this.gameObject);
        }
        else
        {
            FindObjectOfType<MultiManager>().ItemDestroy(0, gameObject.name, bullet.playerType, bullet.name); 
        }
    }

    void OnParticleCollision(GameObject c)
    {
        // Particle hits report the particle system's object; the Bullet component sits two levels
        // up, on its grandparent.
        Transform parentTrans = c.transform.parent.transform.parent;
        var bullet = parentTrans.GetComponent<Bullet>();

        ChangeBulletAction(bullet);
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            // The bullet is kept alive for its own lifeTime rather than removed at once.
            Destroy(parentTrans.gameObject, parentTrans.GetComponent<Bullet>().lifeTime);
            Destroy(this.gameObject);
        }
        else
        {
            FindObjectOfType<MultiManager>().ItemDestroy (1, gameObject.name, bullet.playerType, bullet.name); 
        }
    }

    private void ChangeBulletAction(Bullet obj)
    {
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            // playerType 0 is the player's bullet; any other value goes to the enemy tank.
            if (obj.playerType == 0)
            {
                var player = FindObjectOfType<Player> ();
                if (player) {
                    player.gameObject.GetComponent<Tank>().CurrentBulletNo = ItemNo;
                }

                if (Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU && ItemNo != 0)
                {
                    TutorialManager.tutorialBullet = true;
                }
            }
            else
            {
                var enemy = FindObjectOfType<Enemy> ();
                if (enemy) {
                    enemy.gameObject.GetComponent<Tank>().CurrentBulletNo = ItemNo;
                }
            }
        }
        else
        {
            FindObjectOfType<MultiManager> ().BulletChangeMulti (obj.playerType, ItemNo);
        }

    }

}
