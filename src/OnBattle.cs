// 戦闘状態 (Manager.OnBattle / MultiManager.OnBattle の値)
public enum OnBattle {
    BattleNow = 0,
    BattleEnd = 1
}
