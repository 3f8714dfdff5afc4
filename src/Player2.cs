using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Player2 : NetworkBehaviour {
    private Tank tank;
    private float moveArea_maxY = 4.0f, moveArea_minY = 2.0f;
    private float shotArea_maxY = 2.0f, shotArea_minY;
    float[] turretList = { 18.0f, 0.0f, -18.0f };
    public static Transform playerPos;
    // Use this for initialization
    void Start() {
        tank = GetComponent<Tank>();
    }

    // Update is called once per frame
    void Update() {
        // Static, so it holds the transform of whichever Player2 ran Update last.
        playerPos = transform;  // 自分の位置
        // A networked tank answers only its own player's taps; an unspawned one (the test scene's) answers this device.
        if (isClient && !isLocalPlayer) { return; }
        if (Input.GetMouseButton(0)) {
            // カメラから見たタップ座標を取得
            Vector3 wPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Tap bands by world Y: [2, 4) moves the tank; [0, 2) fires, since shotArea_minY is
            // left at 0.
            if ((wPos.y < moveArea_maxY) && (wPos.y >= moveArea_minY)) {
                // Only x is used: the tank is kept within 5% of either screen edge.
                Vector2 _leftUpVector = Camera.main.ViewportToWorldPoint(new Vector2(0.05f, 0.0f));
                Vector2 _rightUpVector = Camera.main.ViewportToWorldPoint(new Vector2(0.95f, 0.0f));

                // カメラの位置を基準として、ゲーム内での座標を取得
                wPos.x = Mathf.Clamp(wPos.x, _leftUpVector.x, _rightUpVector.x);
                // Only X follows the tap; the tank stays on its own row.
                wPos.y = transform.position.y;  // タンクのY座標で固定
                wPos.z = 0;
                Move(wPos);
            }
            // 指定エリアの範囲内なら弾を打つ
            else if ((wPos.y < shotArea_maxY) && (wPos.y >= shotArea_minY)) {
                if (tank.canShot) {
                    int n = -1;
                    // Tap X picks the barrel: (-3, -1] is left (0), (-1, 1] centre (1), (1, 3]
                    // right (2).
                    if (wPos.x > -3.0f && wPos.x <= -1.0f) {
                        n = 0;
                    } else if (wPos.x > -1.0f && wPos.x <= 1.0f) {
                        n = 1;
                    } else if (wPos.x > 1.0f && wPos.x <= 3.0f) {
                        n = 2;
                    }
                    // A tap outside the three bands picks no barrel.
                    if (n == -1) { return; }
                    // 砲台の向きを指定方向へ変更
                    for (int i = 0; i < transform.childCount; ++i) {
                        Transform obj = transform.GetChild(i);
                        if (obj.name == "Tank-Turret") {
                            // Aims the turret at 18, 0 or -18 degrees for left, centre or right.
                            obj.eulerAngles = new Vector3(0, 0, turretList[n]);
                        }
                    }

                    StartCoroutine(tank.Shot(tank.directionList[n], transform, n));
                }
            }
        }
    }

    /// <summary>
    /// Linear iTween move at speed 5; when it finishes it sends "CmdMoveEnd" to this object.
    /// </summary>
    public void Move(Vector3 movePos) {
        Hashtable hash = new Hashtable();
        hash.Add("speed", 5.0f);
        hash.Add("position", movePos);
        hash.Add("oncomplete", "CmdMoveEnd");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easeType", iTween.EaseType.linear);
        iTween.MoveTo(this.gameObject, hash);
    }

    /// <summary>
    /// Runs on the server; marks the NetworkTransform dirty so its state is sent again.
    /// </summary>
    [Command]
    void CmdMoveEnd() {
        GetComponent<NetworkTransform>().SetDirtyBit(1);
    }
}
