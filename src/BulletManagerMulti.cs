/*
 * Keeps two static bullet kinds and writes each as "Bullet N" into whichever label is set. The
 * kinds are reset to 0 at Start, and ChangeBullet has to be called again after either one changes.
 */
using UnityEngine;
using UnityEngine.UI;

// オンライン戦で各プレイヤーの弾の種類を表示
public class BulletManagerMulti : MonoBehaviour {
    public static int playerBullet_1, playerBullet_2;
    public Text bulletText1, bulletText2;

    void Start() {
        // 新しい対戦は通常弾から
        playerBullet_1 = playerBullet_2 = 0;
        ChangeBullet();
    }

    public void ChangeBullet() {
        if (bulletText1) { bulletText1.text = "Bullet " + playerBullet_1; }
        if (bulletText2) { bulletText2.text = "Bullet " + playerBullet_2; }
    }
}
