/*
 * Shows a multiplayer match result from the static battleResult. Start spawns every stand prefab
 * hidden, resets the lights and starts a coroutine. The coroutine sets the result text, records a
 * win or loss through ManageData and fades the directional light out. It then reveals the stands
 * and spotlights for the outcome, spins each stand endlessly and shows an ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultManager : MonoBehaviour {
	/// <summary>
	/// Read as 0 draw, 1 and 4 player 1 (the player stand) won, 2 and 3 player 2 (the enemy stand)
	/// won; 1 and 2 are this device's own wins and show "You Win", anything else "You Lose".
	/// </summary>
	public static int battleResult;
	public UnityAdsScript UnityAds;
	public GoogleAdsScript GoogleAds;
	public Canvas UiCanvas;
	private Text WinnerText;
	public Light DirectionalLight;
	public Light SpotlightPlayer;
	public Light SpotlightEnemy;
	public Light SpotlightCenter;
	public GameObject PlayerWithStandPrefab;
	public GameObject EnemyWithStandPrefab;
	public GameObject TankWithStandPrefab;
	static GameObject PlayerWithStand;
	static GameObject EnemyWithStand;
	public GameObject PlayerTearWithStandPrefab;
	public GameObject EnemyTearWithStandPrefab;
	static GameObject PlayerTearWithStand;
	static GameObject EnemyTearWithStand;
	static GameObject TankWithStand;
	/// <summary>
	/// Picked by the branches in DisplayContinueViewCoroutineMulti: 0 for a draw, 1 for a win, 2
	/// for every other value.
	/// </summary>
	string[] WinnerString = { "Draw", "You Win", "You Lose", };
	bool initialized = false;

	void Start () {
		// バナー広告リクエスト
		GoogleAds.RequestBanner();

		// Uiを取得
		WinnerText = UiCanvas.transform.FindChild("Winner").GetComponent<Text>();

		// 自分の戦車を出現
		PlayerWithStand = Instantiate(PlayerWithStandPrefab);
		EnemyWithStand = Instantiate(EnemyWithStandPrefab);
		PlayerTearWithStand = Instantiate(PlayerTearWithStandPrefab);
		EnemyTearWithStand = Instantiate(EnemyTearWithStandPrefab);
		TankWithStand = Instantiate(TankWithStandPrefab);
		// Spawned once and hidden, so the coroutine only switches on the stands that match the
		// outcome.
		PlayerWithStand.SetActive(false);
		EnemyWithStand.SetActive(false);
		PlayerTearWithStand.SetActive(false);
		EnemyTearWithStand.SetActive(false);
		TankWithStand.SetActive(false);

		// ライトoff
		DirectionalLight.gameObject.SetActive(true);
		DirectionalLight.intensity = 1.2f;
		SpotlightPlayer.gameObject.SetActive(false);
		SpotlightEnemy.gameObject.SetActive(false);
		SpotlightCenter.gameObject.SetActive(false);

		// 不要UIを消す
		WinnerText.gameObject.SetActive(false);

		StartCoroutine(DisplayContinueViewCoroutineMulti());
	}

	IEnumerator DisplayContinueViewCoroutineMulti () {
		// Stays -1 for a draw so nothing is recorded; a win passes 0 and a loss 1, so battleResult
		// 3, 4 or any unlisted value counts as a loss.
		int playerResult = -1;
		if(battleResult == 0) {
			WinnerText.text = WinnerString[0];
		}else if(battleResult == 1) {
			WinnerText.text = WinnerString[1];
			playerResult = 0;
		}else if(battleResult == 2) {
			WinnerText.text = WinnerString[1];
			playerResult = 0;
		}else {
			WinnerText.text = WinnerString[2];
			playerResult = 1;
		}

		WinnerText.gameObject.SetActive(true);
		if(playerResult != -1) {
			ManageData.MultiResult(playerResult);
		}

		// ライトを消す
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.2f,
			"to", 0.0f,
			"time", 1.5f,
			"onupdatetarget", gameObject,
			"onupdate", "OnUpdateIntensity"
			)
		);

		// 少し待つ
		yield return new WaitForSeconds(1.5f);

		// The 1.5 s wait equals the fade time, so the light goes off just as its intensity reaches
		// 0.
		DirectionalLight.gameObject.SetActive(false);

		// 戦車表示
		if(battleResult == 0) {
			WinnerText.text = WinnerString[0];
			PlayerTearWithStand.SetActive(true);
			EnemyTearWithStand.SetActive(true);
		}else if(battleResult == 1) {
			PlayerWithStand.SetActive(true);
			EnemyTearWithStand.SetActive(true);
			SpotlightPlayer.gameObject.SetActive(true);
		}else if(battleResult == 2) {
			PlayerTearWithStand.SetActive(true);
			EnemyWithStand.SetActive(true);
			SpotlightEnemy.gameObject.SetActive(true);
		}else if(battleResult == 3) {
			PlayerTearWithStand.SetActive(true);
			EnemyWithStand.SetActive(true);
			SpotlightEnemy.gameObject.SetActive(true);
		}else if(battleResult == 4) {
			PlayerWithStand.SetActive(true);
			EnemyTearWithStand.SetActive(true);
			SpotlightPlayer.gameObject.SetActive(true);
		}
		// The tank and centre spotlight appear for every result, including values no branch
		// matches.
		TankWithStand.SetActive(true);
		SpotlightCenter.gameObject.SetActive(true);

		// ステージ上のアイテムを消す
		GameObject[] items = GameObject.FindGameObjectsWithTag("Item");
		// Every object tagged Item is destroyed, so only the stands remain on stage.
		foreach(GameObject item in items) {
			Destroy(item);
		}

		// ボタン表示
		UiCanvas.transform.Find("BackButton").gameObject.SetActive(true);

		// 少し待つ
		yield return new WaitForSeconds(1.5f);

		// 回転
		RotateObj(PlayerWithStand);
		RotateObj(EnemyWithStand);
		RotateObj(PlayerTearWithStand);
		RotateObj(EnemyTearWithStand);
		RotateObj(TankWithStand);

		UnityAds.DispAds();
	}

	/// <summary>
	/// iTween calls this by the name given as onupdate, passing each value of the 1.2 to 0 fade, so
	/// renaming it stops the fade.
	/// </summary>
	void OnUpdateIntensity(float value) {
		DirectionalLight.intensity = value;
	}

	/// <summary>
	/// Adds one 360 degree turn over 7 s at constant speed and names itself as the oncomplete
	/// handler with the same object, so each turn starts the next and the spin never ends.
	/// </summary>
	void RotateObj(GameObject obj) {
		iTween.RotateAdd(obj, iTween.Hash(
			"y", 360,
			"time", 7.0f,
			"oncomplete", "RotateObj",
			"oncompletetarget", this.gameObject,
			"oncompleteparams", obj,
			"easeType", "linear"
			)
		);
	}

	public void PushReturnStartSceneBtn() {
		FindObjectOfType<LobbyManager>().ReturnLobby();

		// ボタン消す
		UiCanvas.transform.Find("BackButton").gameObject.SetActive(false);

		// スタートシーン読み込み
		UnityEngine.SceneManagement.SceneManager.LoadScene("StartScene");
	}



}
