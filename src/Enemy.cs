/*
 * Drives a CPU tank with two endless coroutines, each waiting a random time between its From and
 * To bounds. One moves the tank linearly to a random x within ±2.7 at moveSpeed, keeping y. The
 * other turns the turret and fires through Tank.Shot, but only when tank.canShot allows. Both skip
 * their turn unless Manager's statics read BattleNow and not WaitBattle_CPU, but they keep
 * looping.
 */
using System.Collections;
using UnityEngine;

// CPU の戦車 (Tank と同じオブジェクト、PlayerType 1)
public class Enemy : MonoBehaviour {
    public float moveWaitFrom = 1.5f, moveWaitTo = 3f, shotWaitFrom = 1f, shotWaitTo = 2f, moveSpeed = 3f;
    private Tank tank;
    private float[] turretList = { 18.0f, 0.0f, -18.0f };

    void Start() {
        tank = GetComponent<Tank>();
        StartCoroutine(MoveCoroutine());
        StartCoroutine(ShotCoroutine());
    }

    // チュートリアル中と戦闘終了後は何もしない
    bool CanAct() {
        return Manager.OnNetwork != (int)OnNetwork.WaitBattle_CPU && Manager.OnBattle == (int)OnBattle.BattleNow;
    }

    IEnumerator MoveCoroutine() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(moveWaitFrom, moveWaitTo));
            if (!CanAct()) { continue; }
            Vector3 pos = transform.position;
            pos.x = Random.Range(-2.7f, 2.7f);
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "speed", moveSpeed, "easeType", iTween.EaseType.linear));
        }
    }

    IEnumerator ShotCoroutine() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(shotWaitFrom, shotWaitTo));
            if (!CanAct() || !tank.canShot) { continue; }
            // プレイヤーのいる側の砲身を選ぶ (18 度で 7 進むと横に約 2.3 ずれる)
            int n = 1;
            Player player = FindObjectOfType<Player>();
            if (player) {
                float dx = player.transform.position.x - transform.position.x;
                // A dx beyond ±1.2 picks a side barrel. For example, a player at x 2 and an enemy
                // at x 0 give dx 2, so n is 2, the turret turns to -18 degrees and the shot uses
                // directionList[2].
                n = dx < -1.2f ? 0 : (dx > 1.2f ? 2 : 1);
            }
            Transform turret = transform.Find("Tank-Turret");
            if (turret != null) {
                turret.eulerAngles = new Vector3(0, 0, turretList[n]);
            }
            StartCoroutine(tank.Shot(tank.directionList[n], transform, n));
        }
    }
}
