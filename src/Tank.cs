/*
 * Fires bullets and takes hits for one tank, offline or online. Offline, Shot builds the bullet
 * locally. Online, MultiShot sends CmdShot to the server, which relays RpcShot so every client
 * spawns the same bullet under a shared name. Both paths hold canShot false for shotDelay seconds
 * and flip Y for the upper tank. Hits from the other side's bullets or laser particles go through
 * Damage, which picks the offline or online HP manager from Manager.OnNetwork.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Tank : NetworkBehaviour {
    public int CurrentBulletNo;
    public bool canShot = true;
    public float shotDelay = 0.5f;
    /// <summary>
    /// Counts rapid-fire pickups, with -1 meaning none is active. Each pickup raises it, and an
    /// expiry timer resets shotDelay only if the value is still the one it saw.
    /// </summary>
    public int onRapidFire = -1;
    public int PlayerType;      // 0 下側, 1 上側
    // 左・中央・右の発射方向 (砲台は 18 / 0 / -18 度)
    public Vector3[] directionList = DefaultDirections();
    public GameObject[] bullets = new GameObject[5];
    private float defaultShotDelay;
    private int bulletCount;    // オンライン弾の通し番号

    static Vector3[] DefaultDirections() {
        // sin 18° ≈ 0.309 and cos 18° ≈ 0.951, so the side directions are unit vectors 18° either
        // side of straight up, matching the turret angles used in Player.
        float s = Mathf.Sin(18f * Mathf.Deg2Rad), c = Mathf.Cos(18f * Mathf.Deg2Rad);
        return new Vector3[] { new Vector3(-s, c, 0), new Vector3(0, 1, 0), new Vector3(s, c, 0) };
    }

    void Awake() {
        defaultShotDelay = shotDelay;
    }

    // 連射アイテム終了時に発射間隔を戻す
    public void InitializeShotDelay() {
        shotDelay = defaultShotDelay;
    }

    public IEnumerator Shot(Vector3 direction, Transform origin, int n) {
        if (!canShot) { yield break; }
        canShot = false;
        if (PlayerType == 1) { direction.y = -direction.y; }   // 上側の戦車は下へ撃つ
        MakeBullet(direction, origin.position);
        yield return new WaitForSeconds(shotDelay);
        canShot = true;
    }

    public IEnumerator MultiShot(Vector3 direction, Transform origin, int n) {
        if (!canShot) { yield break; }
        canShot = false;
        if (PlayerType == 1) { direction.y = -direction.y; }
        CmdShot(direction, origin.position);
        yield return new WaitForSeconds(shotDelay);
        canShot = true;
    }

    // transform.right が進行方向を向くように弾を生成
    GameObject MakeBullet(Vector3 direction, Vector3 pos) {
        // Atan2 gives the direction's angle from +X. For example, (0,1) gives 90°, and the upper
        // tank's flipped (0,-1) gives -90°.
        Quaternion rot = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        GameObject obj = Instantiate(bullets[CurrentBulletNo], pos, rot);
        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.playerType = PlayerType;
        bullet.direction = direction;
        return obj;
    }

    [Command]
    void CmdShot(Vector3 direction, Vector3 pos) {
        RpcShot(direction, pos);
    }

    [ClientRpc]
    void RpcShot(Vector3 direction, Vector3 pos) {
        // GameObject.Find で探せるよう、全クライアントで同じ名前を付ける
        MakeBullet(direction, pos).name = "Bullet_" + PlayerType + "_" + bulletCount;
        // Each client counts on its own, so the names stay equal only while every client has
        // received the same RpcShot calls from this tank.
        bulletCount++;
    }

    public void MultiMove(Vector3 pos) {
        // When the move ends, iTween calls CmdMoveEnd on this object, which marks the
        // NetworkTransform dirty so the final position gets sent.
        iTween.MoveTo(gameObject, iTween.Hash("position", pos, "speed", 5.0f, "easeType", iTween.EaseType.linear,
            "oncomplete", "CmdMoveEnd", "oncompletetarget", gameObject));
    }

    [Command]
    void CmdMoveEnd() {
        NetworkTransform netTransform = GetComponent<NetworkTransform>();
        if (netTransform != null) { netTransform.SetDirtyBit(1); }
    }

    [Command]
    public void CmdTankBulletChange(int playerType, int itemNo) {
        FindObjectOfType<MultiManager>().baseBulletChangeMulti(playerType, itemNo);
    }

    [Command]
    public void CmdMultiItemDestroy(int destroyType, string itemObjName, string bulletName) {
        FindObjectOfType<MultiManager>().RpcMultiItemDestroy(destroyType, itemObjName, bulletName);
    }

    void OnTriggerEnter2D(Collider2D c) {
        Bullet bullet = c.GetComponent<Bullet>();
        // Own bullets and colliders without a Bullet are ignored. The other side's bullet is
        // destroyed after it deals its damage.
        if (bullet == null || bullet.playerType == PlayerType) { return; }
        Damage(bullet.damage);
        Destroy(c.gameObject);
    }

    // レーザーの粒子は Bullet の 2 階層下にある (レーザーは消さない)
    void OnParticleCollision(GameObject c) {
        Transform parent = c.transform.parent;
        if (parent == null || parent.parent == null) { return; }
        Bullet bullet = parent.parent.GetComponent<Bullet>();
        if (bullet == null || bullet.playerType == PlayerType) { return; }
        Damage(bullet.damage);
    }

    // 決着後に届いた弾は無視する (結果表示が変わらないように)
    void Damage(int damage) {
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork || Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU) {
            if (Manager.OnBattle == (int)OnBattle.BattleEnd) { return; }
            HPManager hp = FindObjectOfType<HPManager>();
            if (hp) { hp.Damage(PlayerType, damage); }
        } else {
            if (MultiManager.OnBattle == (int)OnBattle.BattleEnd) { return; }
            HPManagerMulti hp = FindObjectOfType<HPManagerMulti>();
            if (hp) { hp.Damage(PlayerType, damage); }
        }
    }
}
