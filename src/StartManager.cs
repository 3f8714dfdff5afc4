/*
 * Sets up the start scene and handles its menu buttons. Start requests a banner and finds the
 * TopMenu and LobbyManager objects by name. It points the multiplayer button at the lobby menu's
 * PushMultiStart, shows the start canvas and unlocks level buttons from saved win counts. The
 * other handlers swap which canvas is shown, or set static battle settings before loading the
 * tutorial or battle scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartManager : MonoBehaviour {
	public GoogleAdsScript GoogleAds;
	public Transform topMenu;
	public Transform lobbyMenu;
	public RectTransform scoreCanvas;
	public RectTransform startCanvas;
	public RectTransform levelCanvas;
	public RectTransform tutorial;
	public RectTransform level_1;
	public RectTransform level_2;
	public RectTransform level_3;

	void Start () {
		// バナー広告リクエスト
		GoogleAds.RequestBanner();	

		// 管理オブジェクトを取得
		topMenu = GameObject.Find("TopMenu").transform;
		Transform lobbyManager = GameObject.Find("LobbyManager").transform;
		lobbyMenu = lobbyManager.FindChild("LobbyMenu").transform;
		LobbyMenu lobbyMenuCompo = lobbyManager.FindChild("LobbyMenu").GetComponent<LobbyMenu>();

		// マルチボタンにマルチスタートイベントを登録
		Button multiButton = topMenu.FindChild("StartCanvas/MultiButton").GetComponent<Button>();
		// Clearing first leaves PushMultiStart as the only listener added at runtime.
		multiButton.onClick.RemoveAllListeners();
		multiButton.onClick.AddListener(lobbyMenuCompo.PushMultiStart);

		// オブジェクトの表示・非表示
		topMenu.gameObject.SetActive(true);
		lobbyMenu.gameObject.SetActive(false);
		levelCanvas.gameObject.SetActive(false);
		startCanvas.gameObject.SetActive(true);

		// 勝利数を表示
		if(ManageData.LoadData.PlayerWin[0] == 0 && ManageData.LoadData.EnemyWin[0] == 0) {
			tutorial.gameObject.SetActive(true);
			level_1.gameObject.SetActive(false);
			level_2.gameObject.SetActive(false);
			level_3.gameObject.SetActive(false);
		}else if(ManageData.LoadData.PlayerWin[0] < 10) {
			tutorial.gameObject.SetActive(true);
			level_1.gameObject.SetActive(true);
			level_2.gameObject.SetActive(false);
			level_3.gameObject.SetActive(false);
		}else if(ManageData.LoadData.PlayerWin[1] < 10) {
			tutorial.gameObject.SetActive(true);
			level_1.gameObject.SetActive(true);
			level_2.gameObject.SetActive(true);
			level_3.gameObject.SetActive(false);
		}else {
			tutorial.gameObject.SetActive(true);
			level_1.gameObject.SetActive(true);
			level_2.gameObject.SetActive(true);
			level_3.gameObject.SetActive(true);
		}

		// スタート時にメニュー状態を初期化
		LobbyMenu.menuState = 0;
	}

	public void PushStartButton() {
		// CPU選択へ
		levelCanvas.gameObject.SetActive(true);
		startCanvas.gameObject.SetActive(false);
	}

	public void PushLevelBackButton() {
		// スタート画面へ
		levelCanvas.gameObject.SetActive(false);
		startCanvas.gameObject.SetActive(true);
	}

	public void PushRecordButton() {
		// 記録画面へ
		scoreCanvas.gameObject.SetActive(true);
		topMenu.gameObject.SetActive(false);
	}

	public void PushRecordBackButton() {
		// トップ画面へ
		scoreCanvas.gameObject.SetActive(false);
		topMenu.gameObject.SetActive(true);
	}

	public void PushTutorialButton() {
		topMenu.gameObject.SetActive(false);
		// WaitBattle_CPU marks tutorial play.
		Manager.OnNetwork = (int)OnNetwork.WaitBattle_CPU;
		SceneManager.LoadScene("TutorialScene");
	}

	public void PushBattleButton1() {
		StartBattle(1);
	}

	public void PushBattleButton2() {
		StartBattle(2);
	}

	public void PushBattleButton3() {
		StartBattle(3);
	}

	void StartBattle(int level) {
		// メニューを消して、バトルシーンに移行
		topMenu.gameObject.SetActive(false);
		Manager.OnNetwork = (int)OnNetwork.OffNetwork;			// ネットワークオフのバトルプレイ
		// Set before LoadScene, so the level (1 to 3 from the button handlers) is already in place
		// when BattleScene starts.
		CurrentState.SelectedStory = level;
		SceneManager.LoadScene("BattleScene");

	}
}
