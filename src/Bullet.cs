/*
 * Each frame, moves the bullet along direction at speed units per second, and destroys it lifeTime
 * seconds after Start; a speed of zero leaves it in place.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public int playerType;      // 撃った戦車 (0 下側, 1 上側)
    public float lifeTime = 2f;
    public int damage = 10;
    public float speed = 6f;    // 0 ならその場に留まるレーザー
    public Vector3 direction;

    void Start() {
        Destroy(gameObject, lifeTime);
    }

    void Update() {
        if (speed == 0) { return; }
        transform.position += direction * (speed * Time.deltaTime);
    }
}
