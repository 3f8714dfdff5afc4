/*
 * Forwards a tap on a shot panel to the registered tank's Shot, passing InputPanelPosition as the
 * panel index. Offline and CPU modes go to Player and other modes go to PlayerMulti, each only
 * during its battle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerInputShot : MonoBehaviour, IPointerDownHandler {
    private Tank player;
    // 初期化このインプットプレハブ生成時
    public int InputPanelPosition;

    public void ObjInitializeFromDashManager(Tank originPlayer){
        player = originPlayer;
    }

    // タップ制御
    public void OnPointerDown(PointerEventData eventData) {
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork ||
            Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU) {
            if (Manager.OnBattle != (int)OnBattle.BattleNow) { return; }
            player.GetComponent<Player>().Shot(InputPanelPosition);
        } else {
            if (MultiManager.OnBattle != (int)OnBattle.BattleNow) { return; }
            player.GetComponent<PlayerMulti>().Shot(InputPanelPosition);
        }
    }
}
