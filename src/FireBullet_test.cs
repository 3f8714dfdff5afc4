/*
 * Spawns test projectiles of five prefab kinds at (0, -5, 0), one kind per public button method,
 * and removes them again. Four kinds are moved to (0, 5, 0) by iTween. iTween looks up its
 * completion callback by name on this component and passes in the spawned object, so each
 * DestroyBullet* method name must stay in step with its string. The laser kind is not moved and is
 * removed after two seconds.
 */
using UnityEngine;

public class FireBullet_test : MonoBehaviour
{
    public GameObject Bullet;
    public GameObject Bullet2;
    public GameObject Bullet3;
    public GameObject Bullet4;
    public GameObject Bullet5;
    public float lifeTime;
    public float bulletLifeTime;
    public float bullet3Speed;
    public float bullet5Speed;


    void Start ()
    {

    }

    void Update ()
    {

    }

    public void FireButtonPush ()
    {
        // Rotated 270 degrees about Z; it eases in quadratically over lifeTime seconds.
        GameObject bullet = Instantiate (Bullet, new Vector3(0f, -5f, 0f), Quaternion.Euler (0f, 0f, 270f));
        iTween.MoveTo (bullet, iTween.Hash ("position", new Vector3 (0f, 5f, 0f), "time", lifeTime, "oncomplete", "DestroyBullet", "oncompletetarget", this.gameObject, "oncompleteparams", bullet, "easeType", "easeInQuad"));
    }

    void DestroyBullet (GameObject obj)
    {
        // Hiding the sprite first makes the bullet vanish on arrival, while the object itself
        // stays until bulletLifeTime seconds later.
        obj.GetComponent<SpriteRenderer>().enabled = false;
        Destroy(obj, bulletLifeTime);
    }

    public void FireButtonPush2 ()
    {
        // Integer Range excludes the upper bound, so the tilt is -5 to 4 degrees. With 3, the beam
        // points at 93 degrees and its particles start at about 0.052 radians, which keeps them
        // aligned with the beam.
        int startRand = Random.Range (-5, 5);
        GameObject bullet2 = Instantiate (Bullet2, new Vector3 (0f, -5f, 0f), Quaternion.Euler (0f, 0f, 90 + startRand));
        bullet2.transform.FindChild ("BulletRazer").GetComponent<ParticleSystem> ().startRotation = Mathf.Deg2Rad * startRand;
        Destroy (bullet2, 2.0f);
    }

    public void FireButtonPush3 ()
    {
        GameObject bullet3 = Instantiate (Bullet3, new Vector3(0f, -5f, 0f), Quaternion.Euler (0f, 0f, 270f));
        iTween.MoveTo (bullet3, iTween.Hash ("position", new Vector3 (0f, 5f, 0f), "time", bullet3Speed, "oncomplete", "DestroyBullet3", "oncompletetarget", this.gameObject, "oncompleteparams", bullet3, "easeType", "linear"));
    }

    void DestroyBullet3 (GameObject obj)
    {
        Destroy(obj);
    }

    public void FireButtonPush4 ()
    {
        GameObject bullet4 = Instantiate (Bullet4, new Vector3(0f, -5f, 0f), Quaternion.Euler (0f, 0f, 270f));
        iTween.MoveTo (bullet4, iTween.Hash ("position", new Vector3 (0f, 5f, 0f), "time", bullet3Speed, "oncomplete", "DestroyBullet4", "oncompletetarget", this.gameObject, "oncompleteparams", bullet4, "easeType", "linear"));
    }

    void DestroyBullet4 (GameObject obj)
    {
        Destroy(obj);
    }

    public void FireButtonPush5 ()
    {
        GameObject bullet5 = Instantiate (Bullet5, new Vector3(0f, -5f, 0f), Quaternion.identity);
        iTween.MoveTo (bullet5, iTween.Hash ("position", new Vector3 (0f, 5f, 0f), "time", bullet5Speed, "oncomplete", "DestroyBullet5", "oncompletetarget", this.gameObject, "oncompleteparams", bullet5, "easeType", "linear"));
    }

    void DestroyBullet5 (GameObject obj)
    {
        Destroy(obj, 5.0f);
    }
    
}
