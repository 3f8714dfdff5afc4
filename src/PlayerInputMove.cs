/*
 * Turns taps and drags on a UI panel into movement targets for the tank passed to
 * ObjInitializeFromDashManager. Offline and CPU modes send the target to Player, and any other
 * mode sends it to PlayerMulti, each only while its own manager reports a battle in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerInputMove : MonoBehaviour, IPointerDownHandler, IDragHandler {
    private Tank player;

    /// <summary>
    /// This must be called before battle input arrives, because both input paths read player.
    /// </summary>
    public void ObjInitializeFromDashManager(Tank originPlayer){
        player = originPlayer;
    }

    // タップ制御
    public void OnPointerDown(PointerEventData eventData) { InputMove(eventData); }
    public void OnDrag(PointerEventData eventData) { InputMove(eventData); }

    private void InputMove(PointerEventData eventData) {
        if (Manager.OnNetwork == (int)OnNetwork.OffNetwork ||
            Manager.OnNetwork == (int)OnNetwork.WaitBattle_CPU) {
            if (Manager.OnBattle != (int)OnBattle.BattleNow) { return; }

            Vector3 tapPos = eventData.position;
            tapPos.z = 10; // カメラからの描画位置 = カメラのzと飛ばしたい弾のzの差分
            player.GetComponent<Player>().Move(Camera.main.ScreenToWorldPoint(tapPos));
        } else {
            if (MultiManager.OnBattle != (int)OnBattle.BattleNow) { return; }

            Vector3 tapPos = eventData.position;
            tapPos.z = 10; // カメラからの描画位置 = カメラのzと飛ばしたい弾のzの差分
            player.GetComponent<PlayerMulti>().Move(Camera.main.ScreenToWorldPoint(tapPos));
        }
    }
}
