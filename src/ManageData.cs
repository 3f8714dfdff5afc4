/*
 * Caches win counts in a static SaveData that is filled from PlayerPrefs on first read, with each
 * missing key read as 0. Every increment goes through Add, which raises the cached count, writes
 * that one key back and saves at once, so cache and storage match as long as all changes pass
 * through here.
 */
using UnityEngine;

// 勝敗記録を PlayerPrefs に保存・読込する
public static class ManageData {
    public class SaveData {
        public int[] PlayerWin = new int[3];
        public int[] EnemyWin = new int[3];
        public int[] MultiRecord = new int[2];  // 0 勝ち, 1 負け
    }

    private static SaveData data;

    // 初回アクセス時に読み込む
    public static SaveData LoadData {
        get {
            if (data == null) { Load(); }
            return data;
        }
    }

    public static void Load() {
        SaveData d = new SaveData();
        for (int i = 0; i < 3; ++i) {
            d.PlayerWin[i] = PlayerPrefs.GetInt("PlayerWin" + i, 0);
            d.EnemyWin[i] = PlayerPrefs.GetInt("EnemyWin" + i, 0);
        }
        for (int i = 0; i < 2; ++i) {
            d.MultiRecord[i] = PlayerPrefs.GetInt("MultiRecord" + i, 0);
        }
        data = d;
    }

    // story は 1～3
    public static int PlayerWin(int story) { return Add(LoadData.PlayerWin, "PlayerWin", story - 1); }
    public static int EnemyWin(int story) { return Add(LoadData.EnemyWin, "EnemyWin", story - 1); }

    // result: 0 勝ち, 1 負け
    public static int MultiResult(int result) { return Add(LoadData.MultiRecord, "MultiRecord", result); }

    static int Add(int[] counts, string key, int i) {
        counts[i]++;
        PlayerPrefs.SetInt(key + i, counts[i]);
        PlayerPrefs.Save();
        return counts[i];
    }
}
