/*
 * Drives the offline player tank from input. Move clamps a target to the inner 90% of the screen
 * width and glides there on X only with iTween. Shot turns the turret sprite and hands firing to
 * the Tank on the same object.
 */
using UnityEngine;

// オフライン戦の自分の戦車 (Tank と同じオブジェクト)
public class Player : MonoBehaviour {
    public float moveSpeed = 5f;
    private Tank tank;
    private float[] turretList = { 18.0f, 0.0f, -18.0f };

    void Awake() {
        tank = GetComponent<Tank>();
    }

    public void Move(Vector3 world) {
        // 画面端 5% の内側に制限し、Y と Z は戦車のまま
        float minX = Camera.main.ViewportToWorldPoint(new Vector2(0.05f, 0.0f)).x;
        float maxX = Camera.main.ViewportToWorldPoint(new Vector2(0.95f, 0.0f)).x;
        world.x = Mathf.Clamp(world.x, minX, maxX);
        world.y = transform.position.y;
        world.z = transform.position.z;
        iTween.MoveTo(gameObject, iTween.Hash("position", world, "speed", moveSpeed, "easeType", iTween.EaseType.linear));
    }

    // n: 0 左, 1 中央, 2 右
    public void Shot(int n) {
        // Tank.Shot checks canShot as well, but returning here also keeps the turret from turning
        // while the tank is reloading.
        if (Manager.OnBattle != (int)OnBattle.BattleNow || !tank.canShot) { return; }
        Transform turret = transform.Find("Tank-Turret");
        if (turret != null) {
            turret.eulerAngles = new Vector3(0, 0, turretList[n]);
        }
        StartCoroutine(tank.Shot(tank.directionList[n], transform, n));
    }
}
