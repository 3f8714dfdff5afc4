/*
 * Holds the offline player and enemy HP in statics so item scripts can change them. Damage is
 * clamped at zero and both labels are redrawn after each change. During an offline battle, Update
 * asks the Manager for the continue view once either HP reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

// オフライン戦・チュートリアルの HP 管理
public class HPManager : MonoBehaviour {
    public static int playerHP, enemyHP, maxHPStatic;
    public int maxHP = 100;
    public Text playerHPText, enemyHPText;

    /// <summary>
    /// The statics keep their values across scenes, so this must run before each battle to restore
    /// both sides to maxHP.
    /// </summary>
    public void InitializeHP() {
        maxHPStatic = maxHP;
        playerHP = enemyHP = maxHP;
        ShowHP();
    }

    // 回復アイテムが static を変えた後に表示を更新
    public void RecoverHP() {
        ShowHP();
    }

    // playerType: 当たった戦車 (0 プレイヤー, 1 敵)
    public void Damage(int playerType, int damage) {
        if (playerType == 0) {
            playerHP -= damage;
            if (playerHP < 0) { playerHP = 0; }
        } else {
            enemyHP -= damage;
            if (enemyHP < 0) { enemyHP = 0; }
        }
        ShowHP();
    }

    // 同じフレームの被弾が全部済んでから判定するので、相打ちは引き分けになる
    void Update() {
        if (Manager.OnBattle != (int)OnBattle.BattleNow || Manager.OnNetwork != (int)OnNetwork.OffNetwork) { return; }
        if (playerHP > 0 && enemyHP > 0) { return; }
        Manager manager = FindObjectOfType<Manager>();
        if (manager) { manager.DisplayContinueView(); }    // OnBattle が 1 になるので一度だけ
    }

    void ShowHP() {
        if (playerHPText) { playerHPText.text = "HP " + playerHP; }
        if (enemyHPText) { enemyHPText.text = "HP " + enemyHP; }
    }
}
