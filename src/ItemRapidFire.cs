/*
 * Pickup that grants rapid fire, at interval rapidIinterval for itemTime seconds, to whichever
 * side's bullet touched it. It shares the trigger, particle-hit and removal handling of the other
 * item pickups.
 */
using UnityEngine;

public class ItemRapidFire : MonoBehaviour
{
    public float rapidIinterval = 0.5f;
    public float itemTime = 3.0f;


	void Start ()
    {
    }
	
	void Update ()
    {
	}

    void OnTriggerEnter2D (Collider2D c)
    {
        var bullet = c.GetComponent<Bullet> ();

        RapidChangeAction (bullet);
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            Destroy (c.gameObject);
            Destroy (this.gameObject);
        }
        else
        {
            // In networked play nothing is destroyed here; MultiManager receives the item and
            // bullet names so it can remove them.
            FindObjectOfType<MultiManager>().ItemDestroy(0, gameObject.name, bullet.playerType, bullet.name); 
        }
    }

    void OnParticleCollision(GameObject c)
    {
        // The Bullet is found on the grandparent of the particle object that hit.
        Transform parentTrans = c.transform.parent.transform.parent;
        Bullet bullet = parentTrans.GetComponent<Bullet>();

        RapidChangeAction (bullet);
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            Destroy (parentTrans.gameObject, parentTrans.GetComponent<Bullet>().lifeTime);
            Destroy (this.gameObject);
        }
        else
        {
            FindObjectOfType<MultiManager>().ItemDestroy(1, gameObject.name, bullet.playerType, bullet.name); 
        }
    }

    /// <summary>
    /// Unlike the bullet item, the tutorial mode has its own branch here: it flags tutorialRapid
    /// and routes the change to TutorialManager instead of Manager. Networked play uses
    /// MultiManager.
    /// </summary>
    private void RapidChangeAction (Bullet obj)
    {
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork)
        {
            FindObjectOfType<Manager> ().ChangeRapidFire (obj.playerType, rapidIinterval, itemTime);
        }
        else if (Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU)
        {
            TutorialManager.tutorialRapid = true;
            FindObjectOfType<TutorialManager>().ChangeRapidFire (obj.playerType, rapidIinterval, itemTime);
        }
        else
        {
            FindObjectOfType<MultiManager> ().ChangeRapidFire (obj.playerType, rapidIinterval, itemTime);
        }
    }
}
