// 通信状態 (Manager.OnNetwork の値)
public enum OnNetwork {
    OffNetwork = 0,
    OnNetwork = 1,
    WaitBattle_CPU = 2
}
