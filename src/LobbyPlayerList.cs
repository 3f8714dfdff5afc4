using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two lobby panels: the first entry goes into panel 1, the second into panel 2.
/// </summary>
public class LobbyPlayerList : MonoBehaviour
{
    public static LobbyPlayerList _instance;
    public static int playerCount;

    public Transform lobbyPanel1, lobbyPanel2;
    public GameObject searchText;
    public Text waitText;

    void Awake()
    {
        _instance = this;
    }

    // 検索中テキストの表示・非表示
    public void DispSearchText(bool disp)
    {
        searchText.SetActive(disp);
    }

    // 0なら待機テキストを隠す
    public void DispWaitText(int n)
    {
        waitText.gameObject.SetActive(n != 0);
    }

    public void AddPlayerList(LobbyPlayer player)
    {
        playerCount++;
        if (playerCount == 1)
        {
            player.transform.SetParent(lobbyPanel1, false);
        }
        else
        {
            player.transform.SetParent(lobbyPanel2, false);
            // 相手が来たので検索中を消す
            DispSearchText(false);
        }
    }
}
