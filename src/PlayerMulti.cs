/*
 * Drives one tank in a networked two-player match. Each client sorts the tanks into player 1 or
 * player 2 by their spawn height, and the owning client wires up its own input panels, camera and
 * audio. OnStartClient registers the tank and its netId in MultiManager, and Shot later reads
 * those entries to tell the players apart. Start sets each tank's facing and turret sprite on
 * every client, then stops for tanks this client does not own. Move and Shot are called by the
 * input panels and hand off to Tank.MultiMove and Tank.MultiShot.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerMulti : NetworkBehaviour {
    private Tank tank;
    public Camera[] cameraControl;
    public GameObject[] buttonControl;
    public GameObject bulletPrefab;
    private GameObject myBullet;

    public static Transform playerPos;

    private float[] moveArea = { -5.0f, -3.0f, 2.5f, 5.0f };
    private float[] shotArea = { -3.0f, -1.0f, 0.5f, 2.5f };
    private float moveArea_maxY = -3.0f, moveArea_minY = -5.0f;
    private float shotArea_maxY = -1.0f, shotArea_minY = -3.0f;
    private float[] turretList = { 18.0f, 0.0f, -18.0f };
    private float[] turretListEnemy = { -198.0f, 180.0f, 198.0f };

    // Use this for initialization
    public override void OnStartClient() {
        // The test is exact float equality: only a tank spawned at y -4.0 becomes player 1, on
        // layer Player with PlayerType 0, and any other height makes it player 2, on layer Enemy
        // with PlayerType 1.
        tank = GetComponent<Tank>();
        if (transform.position.y == -4.0f) {
            MultiManager.player_1 = this;
            MultiManager.playerNetID_1 = netId;
            this.gameObject.layer = LayerMask.NameToLayer("Player");
            tank.PlayerType = 0;
        } else {
            MultiManager.player_2 = this;
            MultiManager.playerNetID_2 = netId;
            this.gameObject.layer = LayerMask.NameToLayer("Enemy");
            tank.PlayerType = 1;
        }
    }
    // Use this for initialization
    void Start() {
        // Player 2 is turned 180 degrees about z to face player 1 and shows top-enemy instead of
        // top. This runs for both tanks on every client.
        if (transform.position.y != -4.0f) {
            transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
            transform.Find("top").gameObject.SetActive(false);
            transform.Find("top-enemy").gameObject.SetActive(true);
        } else {
            transform.Find("top").gameObject.SetActive(true);
            transform.Find("top-enemy").gameObject.SetActive(false);
        }

        // Everything below sets up this device's UI, so it runs once per client, for its own tank.
        if (!isLocalPlayer) {
            return;
        }

        MultiManager.myNetID = netId;

        // UIの親オブジェクト
        GameObject _mBattleCanvas = GameObject.Find("MultiBattleUiCanvas");

        // プレイヤー別でInputのスクリプトプレハブを移動
        GameObject InputPanel1 = _mBattleCanvas.transform.FindChild("InputPanel1").gameObject;
        GameObject Input1_left = _mBattleCanvas.transform.FindChild("ShotPanel1/Left").gameObject;
        GameObject Input1_center = _mBattleCanvas.transform.FindChild("ShotPanel1/Center").gameObject;
        GameObject Input1_right = _mBattleCanvas.transform.FindChild("ShotPanel1/Right").gameObject;

        GameObject InputPanel2 = _mBattleCanvas.transform.FindChild("InputPanel2").gameObject;
        GameObject Input2_left = _mBattleCanvas.transform.FindChild("ShotPanel2/Left").gameObject;
        GameObject Input2_center = _mBattleCanvas.transform.FindChild("ShotPanel2/Center").gameObject;
        GameObject Input2_right = _mBattleCanvas.transform.FindChild("ShotPanel2/Right").gameObject;

        // プレイヤー別のInputButton
        GameObject playerPosButton_1 = GameObject.Find("shotPositionButton1");
        GameObject playerPosButton_2 = GameObject.Find("shotPositionButton2");

        GameObject mainCamera = GameObject.Find("Main Camera");
        GameObject subCamera = GameObject.Find("Sub Camera");
        AudioListener mCameraAudio = mainCamera.GetComponent<AudioListener>();
        AudioListener sCameraAudio = subCamera.GetComponent<AudioListener>();
        // The bottom player gets panel set 1, shot button 1 and the main camera. The top player
        // gets set 2 and the sub camera. Only one AudioListener is left enabled.
        if (transform.position.y == -4.0f) {
            playerPosButton_1.SetActive(true);
            playerPosButton_2.SetActive(false);

            // The other player's panels are switched off, so only the panels bound to this tank
            // below take input.
            InputPanel1.SetActive(true);
            Input1_left.SetActive(true);
            Input1_center.SetActive(true);
            Input1_right.SetActive(true);

            InputPanel2.SetActive(false);
            Input2_left.SetActive(false);
            Input2_center.SetActive(false);
            Input2_right.SetActive(false);

            // プレイヤー別_InputPanelの登録
            InputPanel1.GetComponent<PlayerInputMove>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input1_left.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input1_center.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input1_right.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());


            mainCamera.SetActive(true);
            subCamera.SetActive(false);
            mCameraAudio.enabled = true;
            sCameraAudio.enabled = false;
        } else {
            playerPosButton_1.SetActive(false);
            playerPosButton_2.SetActive(true);

            InputPanel1.SetActive(false);
            Input1_left.SetActive(false);
            Input1_center.SetActive(false);
            Input1_right.SetActive(false);

            InputPanel2.SetActive(true);
            Input2_left.SetActive(true);
            Input2_center.SetActive(true);
            Input2_right.SetActive(true);

            // プレイヤー別_InputPanelの登録
            InputPanel2.GetComponent<PlayerInputMove>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input2_left.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input2_center.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());
            Input2_right.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(gameObject.GetComponent<Tank>());


            mainCamera.SetActive(false);
            subCamera.SetActive(true);
            mCameraAudio.enabled = false;
            sCameraAudio.enabled = true;
        }
    }

    public void Move(Vector3 pos) {
        if (!isLocalPlayer) {
            return;
        }
        if (MultiManager.OnBattle != (int)OnBattle.BattleNow) { return; }
        // Targets are clamped to x between -2.7 and 2.7 and kept on the tank's own y and z. For
        // example, a tap at x 4.1 moves the tank to x 2.7 along its row.
        Vector2 _leftUpVector = new Vector2(-2.7f, -5.0f);
        Vector2 _rightUpVector = new Vector2(2.7f, -5.0f);

        pos.x = Mathf.Clamp(pos.x, _leftUpVector.x, _rightUpVector.x);
        pos.y = transform.position.y;
        pos.z = transform.position.z;


        tank.MultiMove(pos);
    }

    public void Shot(int panelType) {
        if (!isLocalPlayer) { return; }
        if (MultiManager.OnBattle != (int)OnBattle.BattleNow) { return; }
        if (!tank.canShot) { return; }
        int n1 = -1;
        int n2 = -1;
        // Panels 0, 1 and 2 map to n2 = 0, 1, 2 for the bottom view and to the mirrored n1 = 2, 1,
        // 0 for the top view. panelType must be 0, 1 or 2 for the array lookups below.
        if (panelType == 0) {   // 左側
            n1 = 2; n2 = 0;
        } else if (panelType == 1) { // 中央
            n1 = 1; n2 = 1;
        } else if (panelType == 2) { // 右側
            n1 = 0; n2 = 2;
        }
        
        // Both turret sprites are turned so that whichever one is shown points the right way. For
        // example, the left panel sets top to 18 degrees and top-enemy to 198, which is 18 past
        // player 2's 180-degree flip.
        for (int i = 0; i < transform.childCount; ++i) {
            Transform obj = transform.GetChild(i);
            if (obj.name == "top") {
                obj.eulerAngles = new Vector3(0, 0, turretList[n2]);
            } else if (obj.name == "top-enemy") {
                obj.eulerAngles = new Vector3(0, 0, turretListEnemy[n1]);
            }
        }
        // プレイヤー2が上側、プレイヤー1が下側とする
        // プレイヤー1の弾はスプリクトプレハブオブジェクトの方向ベクトルを逆向きに指定
        // プレイヤー2はオブジェクトの方向ベクトルを指定
        if (MultiManager.player_1 != null && MultiManager.player_2 != null) {
            // The registered netIds pick the direction: player 1 uses directionList[n2], and
            // player 2 uses directionList[n1] while still passing n2 last. Nothing fires until
            // both players are registered.
            if (MultiManager.player_1.netId == netId) {
                StartCoroutine(tank.MultiShot(tank.directionList[n2], transform, n2));
            } else if (MultiManager.player_2.netId == netId) {
                StartCoroutine(tank.MultiShot(tank.directionList[n1], transform, n2));
            }
        }
    }

    
}
