/*
 * Keeps both online players' HP in statics, clamping damage at zero and healing at the maximum.
 * When either HP reaches zero during a battle, it stores the outcome as seen from this device in
 * ResultManager.battleResult and asks MultiManager to show the result scene.
 */
using UnityEngine;
using UnityEngine.UI;

// オンライン戦の HP 管理 (player1 下側 PlayerType 0, player2 上側 PlayerType 1)
public class HPManagerMulti : MonoBehaviour {
    public static int player1HP, player2HP, maxHPStatic;
    public int maxHP = 100;
    public Text player1HPText, player2HPText;

    public void InitializeHP() {
        maxHPStatic = maxHP;
        player1HP = player2HP = maxHP;
        ShowHP();
    }

    // quantity: 最大 HP に対する回復量 (%)
    public void RecoverHPMulti(int playerType, int quantity) {
        // Heals a percentage of the maximum. For example, maxHP 100 with quantity 30 gives 30, and
        // maxHP 90 with quantity 25 gives 22.5, which Mathf.Round turns into 22 because halves
        // round to the even number.
        int recover = (int)Mathf.Round((float)(maxHPStatic * (quantity * 0.01)));
        if (playerType == 0) {
            player1HP += recover;
            if (player1HP > maxHPStatic) { player1HP = maxHPStatic; }
        } else {
            player2HP += recover;
            if (player2HP > maxHPStatic) { player2HP = maxHPStatic; }
        }
        ShowHP();
    }

    public void Damage(int playerType, int damage) {
        if (playerType == 0) {
            player1HP -= damage;
            if (player1HP < 0) { player1HP = 0; }
        } else {
            player2HP -= damage;
            if (player2HP < 0) { player2HP = 0; }
        }
        ShowHP();
    }

    void Update() {
        if (MultiManager.OnBattle != (int)OnBattle.BattleNow || MultiManager.s_Instance == null) { return; }
        if (player1HP > 0 && player2HP > 0) { return; }
        // この端末から見た結果: 0 引き分け, 1/2 自分の勝ち, 3/4 自分の負け
        bool isPlayer1 = MultiManager.myNetID == MultiManager.playerNetID_1;
        // For example, if player2 is at 0 and this device is player1, the result is 1; the other
        // device, seeing the same HP, records 4.
        if (player1HP <= 0 && player2HP <= 0) {
            ResultManager.battleResult = 0;
        } else if (player2HP <= 0) {
            ResultManager.battleResult = isPlayer1 ? 1 : 4;
        } else {
            ResultManager.battleResult = isPlayer1 ? 3 : 2;
        }
        MultiManager.s_Instance.DispResultScene();
    }

    void ShowHP() {
        if (player1HPText) { player1HPText.text = "HP " + player1HP; }
        if (player2HPText) { player2HPText.text = "HP " + player2HP; }
    }
}
