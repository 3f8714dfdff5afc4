/*
 * Runs the offline tutorial. Start spawns both tanks, binds the move and shot buttons to the
 * player tank and starts a coroutine that walks through three items in order. For each step it
 * keeps spawning that step's item until the matching public static flag turns true, which only
 * happens from outside this class. At the end it records one win against the first opponent if no
 * games exist yet, then shows the return button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// チュートリアル: 3 種類のアイテムを順に撃たせる (敵は動かず撃たない)
public class TutorialManager : MonoBehaviour {
    public static bool tutorialBullet, tutorialRapid, tutorialRecover;

    public GameObject inputMove, inputShotLeft, inputShotCenter, inputShotRight;
    public Tank playerTankPrefab, enemyTankPrefab;
    public HPManager HPManager;
    public Text guideText;
    public GameObject returnButton;
    public ItemBullet itemBullet;       // 通常弾(0)以外
    public ItemRapidFire itemRapidFire;
    public ItemRecoverHP itemRecoverHP;
    public float itemWait = 2f, itemLifeTime = 4f;

    private Tank playerTank, enemyTank;
    private string[] guides = {
        "Tap the lower panel to move. Shoot the bullet item!",
        "Shoot the rapid-fire item!",
        "Shoot the recover item!"
    };

    void Awake() {
        Manager.OnNetwork = (int)OnNetwork.WaitBattle_CPU;     // StartManager と同じ (直接読み込まれた場合用)
    }

    void Start() {
        Manager.OnBattle = (int)OnBattle.BattleNow;
        // The flags are statics and outlive scene loads, so they are cleared here. Otherwise a
        // second tutorial run would skip every step.
        tutorialBullet = tutorialRapid = tutorialRecover = false;

        playerTank = Instantiate(playerTankPrefab, new Vector3(0, -4, 0), Quaternion.identity);
        enemyTank = Instantiate(enemyTankPrefab, new Vector3(0, 3, 0), Quaternion.identity);

        // ボタンと戦車を紐付ける
        inputMove.SetActive(true);
        inputShotLeft.SetActive(true);
        inputShotCenter.SetActive(true);
        inputShotRight.SetActive(true);
        inputMove.GetComponent<PlayerInputMove>().ObjInitializeFromDashManager(playerTank);
        inputShotLeft.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(playerTank);
        inputShotCenter.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(playerTank);
        inputShotRight.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(playerTank);

        HPManager.InitializeHP();
        returnButton.SetActive(false);
        StartCoroutine(TutorialCoroutine());
    }

    bool StepDone(int step) {
        if (step == 0) { return tutorialBullet; }
        if (step == 1) { return tutorialRapid; }
        return tutorialRecover;
    }

    IEnumerator TutorialCoroutine() {
        MonoBehaviour[] items = { itemBullet, itemRapidFire, itemRecoverHP };
        for (int step = 0; step < 3; ++step) {
            guideText.text = guides[step];
            // 取られるまで itemWait + itemLifeTime ごとにアイテムを流す
            while (!StepDone(step)) {
                // Waits itemWait seconds frame by frame and stops early if the step is done
                // meanwhile.
                for (float t = 0; t < itemWait && !StepDone(step); t += Time.deltaTime) { yield return null; }
                if (StepDone(step)) { break; }

                // The item moves from (3, y) to (-3, -y), so y = 1.5 carries it from upper right
                // to lower left through the centre. It is destroyed just as the move ends.
                float y = Random.Range(-2.0f, 2.0f);
                GameObject obj = Instantiate(items[step].gameObject, new Vector3(3.0f, y, 0), Quaternion.identity);
                iTween.MoveTo(obj, iTween.Hash("position", new Vector3(-3.0f, -y, 0), "time", itemLifeTime, "easeType", "linear"));
                Destroy(obj, itemLifeTime);

                for (float t = 0; t < itemLifeTime && !StepDone(step); t += Time.deltaTime) { yield return null; }
            }
        }
        guideText.text = "Tutorial complete!";
        // 最初のチュートリアル完了を相手1との1戦として記録し、レベル1を開放する
        if (ManageData.LoadData.PlayerWin[0] == 0 && ManageData.LoadData.EnemyWin[0] == 0) {
            ManageData.PlayerWin(1);
        }
        returnButton.SetActive(true);
    }

    // Manager と同じ: 最後に取ったアイテムの時間切れでだけ発射間隔を戻す
    public void ChangeRapidFire(int originPlayerType, float originShotDelay, float itemTime) {
        // Player type 0 is the player tank, and any other value is the enemy.
        Tank tank = originPlayerType == 0 ? playerTank : enemyTank;
        if (tank) { StartCoroutine(RapidFireCoroutine(tank, originShotDelay, itemTime)); }
    }

    IEnumerator RapidFireCoroutine(Tank tank, float originShotDelay, float itemTime) {
        tank.shotDelay = originShotDelay;
        // Each call raises onRapidFire, and after itemTime only the coroutine whose saved value
        // still matches restores the delay. Example: pickups at t=0 and t=2 with itemTime 5 save 0
        // and 1. The first timer wakes at t=5, sees 1 ≠ 0 and quits, and the second restores the
        // delay at t=7.
        tank.onRapidFire++;
        int currentOnRapidFire = tank.onRapidFire;
        yield return new WaitForSeconds(itemTime);
        // !tank covers the tank being destroyed during the wait.
        if (!tank || currentOnRapidFire != tank.onRapidFire) { yield break; }
        tank.InitializeShotDelay();
        tank.onRapidFire = -1;
    }

    public void PushReturnStartSceneBtn() {
        SceneManager.LoadScene("StartScene");
    }
}
