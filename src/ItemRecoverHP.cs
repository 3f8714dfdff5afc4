/*
 * Pickup that restores quantity percent of the maximum HP to the side whose bullet hit it, with
 * the same trigger, particle-hit and removal handling as the other pickups. Offline and tutorial
 * play edit HPManager's static HP values and then call HPManager; networked play hands the side
 * and percentage to HPManagerMulti.
 */
using UnityEngine;

public class ItemRecoverHP : MonoBehaviour
{
    public int quantity = 25;


	void Start ()
    {
	}
	
	void Update ()
    {

	}

    void OnTriggerEnter2D (Collider2D c)
    {
        Bullet bullet = c.GetComponent<Bullet> ();

        RecoverAction (bullet);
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
        Transform parentTrans = c.transform.parent.transform.parent;
        Bullet bullet = parentTrans.GetComponent<Bullet>();
        
        RecoverAction (bullet);
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            Destroy(parentTrans.gameObject, parentTrans.GetComponent<Bullet>().lifeTime);
            Destroy(this.gameObject);
        } 
        else
        {
            FindObjectOfType<MultiManager>().ItemDestroy(1, gameObject.name, bullet.playerType, bullet.name); 
        }
    }

    private void RecoverAction (Bullet obj)
    {

        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            if (obj.playerType == 0) {
                // quantity is a percentage of maxHPStatic, rounded to the nearest integer. With a
                // maximum of 200 and the default 25 this adds 50, and a start of 180 gives 230,
                // which is clamped back to 200.
                HPManager.playerHP += (int)Mathf.Round ((float)(HPManager.maxHPStatic * (quantity * 0.01)));
                if (HPManager.playerHP > HPManager.maxHPStatic) {
                    HPManager.playerHP = HPManager.maxHPStatic;
                }
                if (Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU) {
                    TutorialManager.tutorialRecover = true;
                }
            } else {
                // The enemy side is capped by the same maximum as the player.
                HPManager.enemyHP += (int)Mathf.Round ((float)(HPManager.maxHPStatic * (quantity * 0.01)));
                if (HPManager.enemyHP > HPManager.maxHPStatic) {
                    HPManager.enemyHP = HPManager.maxHPStatic;
                }
            }
            // RecoverHP runs only after the chosen side's value has been updated and clamped.
            FindObjectOfType<HPManager> ().RecoverHP ();
        }
        else
        {
            FindObjectOfType<HPManagerMulti> ().RecoverHPMulti (obj.playerType, quantity);
        }
    }
}
