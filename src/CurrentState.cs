// シーンをまたいで保持する選択状態
public static class CurrentState {
    /// <summary>
    /// Static, so the choice survives scene loads; it starts at 1.
    /// </summary>
    public static int SelectedStory = 1;    // 対戦相手 1～3
}
