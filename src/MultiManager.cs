/*
 * Runs a two-player networked tank match. On start it puts both players' tanks in a shared static
 * list, resets HP, and runs a five-second countdown that the server pushes to every client by
 * ClientRpc, holding fire until it reaches zero. On the server, a loop then spawns random items at
 * random intervals, sending each spawn's position, lifetime and index to all clients so each peer
 * builds and moves its own copy. Bullet changes and item removal go by role: the server broadcasts
 * ClientRpcs, while a client acts on its own player and calls the tank's Command. The static
 * fields OnBattle, HasItemCoroutine and playerTanks carry match state across restarts and are
 * reset when the result scene is requested or the manager is destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Other components reach the scene's single instance through s_Instance, which is set in Awake so
/// that it exists before any Start runs.
/// </summary>
public class MultiManager : NetworkBehaviour {
	
	//マネージャーのインスタンスを保持
	public static MultiManager s_Instance;
	//プレイヤーオブジェクトを保持
	public static PlayerMulti player_1, player_2;
	//ネットワーク上の一意のIDを保持
	public static NetworkInstanceId playerNetID_1;
	public static NetworkInstanceId playerNetID_2;
	/// <summary>
	/// ChangeRapidFire, BulletChangeMulti and ItemDestroy compare this with player_1.netId or
	/// player_2.netId, so a peer acts only for the player whose id matches its own.
	/// </summary>
	public static NetworkInstanceId myNetID;
	//UIキャンバスを保持
	public Canvas UiCanvas;
	//静的参照用UIキャンバスを保持
	private static Canvas UiCanvasStatic;

	/// <summary>
	/// Holds the prefab index picked by the spawn loop just before it is sent to clients; the
	/// naming counter is the separate itemNo.
	/// </summary>
	private int ItemNo;

	//戦闘状態用フラグ　1→戦闘終了
	public  static int OnBattle = 0;		
	//Itemコルーチン関数が動いているか否かをチェックしている変数　1→Itemコルーチン動作中
	private static int HasItemCoroutine = 1;

	//HPマネージャー取得用
	public HPManagerMulti HPManager;

	// プレイヤーのインスタンスを保持するリスト
	public static List<Tank> playerTanks = new List<Tank>();

	/// <summary>
	/// Bullet indexes come from the int Random.Range(0, 5), whose upper bound is exclusive, so
	/// indexes 0 to 4 reach this array.
	/// </summary>
	public ItemBullet[] itemBullet = new ItemBullet[5];				//5:Bullet
	/// <summary>
	/// The spawn loop only ever picks indexes 0, 1 or 2 here and in itemRapidFire.
	/// </summary>
	public ItemRecoverHP[] itemRecoverHP = new ItemRecoverHP[3];	//3:HP回復
	public ItemRapidFire[] itemRapidFire = new ItemRapidFire[3];	//3:連射

	/// <summary>
	/// Lifetime is both the tween's duration and the delay before Destroy, so an item is removed as
	/// it reaches the end of its path.
	/// </summary>
	public float ItemLifeTimeFrom = 3;
	public float ItemLifeTimeTo = 5;
	/// <summary>
	/// Random.Range with floats includes both ends, so with 3 and 5 each wait falls anywhere from 3
	/// to 5 seconds.
	/// </summary>
	public float ItemWaitFrom = 3;
	public float ItemWaitTo = 5;

	//カウントダウン用のテキストを保持
	private Text textComponent;
	/// <summary>
	/// Each spawn Rpc names its item "Item_" plus this counter and then increments it on every
	/// peer; baseMultiItemDestroy finds items by those names, so peers depend on counting the same
	/// spawns in the same order from zero.
	/// </summary>
	public int itemNo;

	void Awake()
	{
		//マネージャーのインスタンスを代入
		s_Instance = this;
		Manager.OnNetwork = (int)OnNetwork.OnNetwork;
	}
	
	void Start ()
	{
		UiCanvasStatic = UiCanvas;
		// Runs after UiCanvas and HPManager are assigned in the scene, as StartNewGame uses both.
		StartNewGame();
	}

	void Update()
	{
	}

	// The item loop and the battle's tanks go with the scene, however it is left, so the next
	// match starts both again, as after DispResultScene.
	void OnDestroy()
	{
		// In this class 1 means the host may start a spawn loop and 0 that one is running.
		HasItemCoroutine = 1;
		playerTanks = new List<Tank>();
	}
	
	// プレイヤーを追加する
	public static void AddTank(GameObject tank)
	{
		// Tanks added here keep their call order, and StartNewGame skips any already listed, so
		// index 0 holds player 1's tank only if it was added first or was not added here at all.
		playerTanks.Add(tank.GetComponent<Tank>());
	}

	//ゲーム開始前に実行される関数
	void StartNewGame ()
	{
		// Tanks already listed through AddTank are not added again; player 1's goes first, so that
		// index 0 is player 1's tank and 1 player 2's.
		if(player_1 != null && !playerTanks.Contains(player_1.GetComponent<Tank>()))
		{
			// Insert at 0 places player 1's tank ahead of anything already listed.
			playerTanks.Insert(0, player_1.GetComponent<Tank>());
		}

		if(player_2 != null && !playerTanks.Contains(player_2.GetComponent<Tank>()))
		{
			playerTanks.Add(player_2.GetComponent<Tank>());
		}
		// 戦車の初期化
		HPManager.InitializeHP();
		
		// カウントダウン用テキストを取得
		textComponent = UiCanvas.transform.FindChild("CountDown").GetComponent<Text>();
		// Shown again for each game, because the countdown's negative step hides it.
		textComponent.gameObject.SetActive(true);
		// Runs on every peer, but only the server's copy sends values; a client's copy just counts
		// time down.
		StartCoroutine(MultiCountdownCoroutine());

		//OnBattle初期化
		OnBattle = 0;

		//ItemNoを初期化
		itemNo = 0;

		// The static flag keeps the host to one spawn loop across restarts. It is set back to 1
		// when the loop exits, when DispResultScene runs, or when this manager goes with its scene.
		if(isServer && HasItemCoroutine == 1)
		{
			//アイテムコルーチン開始
			StartCoroutine(DisplayNewItemCoroutine());
			// OnBattle is set back to 0 above, before the loop starts; the loop's first step runs
			// inside StartCoroutine and would exit at once if a previous match had left OnBattle
			// at 1.
			HasItemCoroutine = 0;
		}

	}
	
	// カウントダウンコルーチン
	IEnumerator MultiCountdownCoroutine()
	{
		float remainingTime = 5;
		int floorTime = Mathf.FloorToInt(remainingTime);
		// Trace: starting at 5, crossing below 4, 3, 2, 1 and 0 sends 4, 3, 2, 1 and 0. A last
		// frame that lands at, say, -0.02 has floor -1 and sends -1, which hides the text. Then
		// the final 0 below is sent after the loop. If time lands exactly on 0, no -1 is sent.
		while (remainingTime > 0) {
			remainingTime -= Time.deltaTime;
			int newFloorTime = Mathf.FloorToInt(remainingTime);
			if (newFloorTime != floorTime) {
				floorTime = newFloorTime;
				if (isServer == true) {
					// サーバーは自身のRpcメソッドを呼び出し、値をクライアントに送る
					RpcCountdownUpdate(floorTime);
				}
			}
			yield return null;
		}
		
		// Sends 0 once more after the loop, so every client ends with shooting enabled.
		if (isServer == true) {
			// サーバーは値をクライアントへ送って終了
			RpcCountdownUpdate(0);
		}
	}
	
	/// <summary>
	/// Runs on every client, the host included, and uses that peer's own textComponent.
	/// </summary>
	[ClientRpc]
	public void RpcCountdownUpdate (int countdown)
	{
		if (countdown > 0)
		{
			// Needs two entries in playerTanks; the null checks cover destroyed tanks, not a list
			// that has fewer than two entries.
			if (playerTanks[0] != null && playerTanks[1] != null)
			{
				// While the count is positive, both tanks are kept from firing.
				playerTanks[0].canShot = playerTanks[1].canShot = false;
			}
			
			textComponent.text = countdown.ToString();
		}
		else if (countdown == 0)
		{
			if (playerTanks[0] != null && playerTanks[1] != null)
			{
				// At zero both tanks may fire.
				playerTanks[0].canShot = playerTanks[1].canShot = true;
			}
			
			textComponent.text = "START！！";
		}
		else
		{
			// A negative value ends the countdown display.
			textComponent.text = string.Empty;
			textComponent.gameObject.SetActive(false);
		}
	}

	//戻るボタンにセットする関数
	public void PushReturnStartSceneBtn()
	{
		// コンティニューボタンを非表示
		UiCanvas.transform.FindChild("ContinueButton").gameObject.SetActive(false);
		
		// スタートシーンのロード
		SceneManager.LoadScene("StartScene");
	}
	
	// リスタート
	public void PushReStartBtn()
	{
		// コンティニューボタンを非表示
		UiCanvas.transform.FindChild("ContinueButton").gameObject.SetActive(false);
		
		// 前回のインスタンスを削除
		if (playerTanks[0])
			Destroy(playerTanks[0].gameObject);
		
		// A destroyed Unity object tests false, so a tank that is already gone is skipped here and
		// above.
		if (playerTanks[1])
			Destroy(playerTanks[1].gameObject);

		// The destroyed tanks leave the list, as in DispResultScene.
		playerTanks = new List<Tank>();
		
		// Restarts the countdown; a new spawn loop starts only if HasItemCoroutine has been set
		// back to 1.
		StartNewGame();
	}

	/**** アイテムの生成関係 ****/
	//アイテムの生成を一定間隔で行うコルーチン関数
	private IEnumerator DisplayNewItemCoroutine()
	{
		// OnBattle is checked only at the top of each pass, so a battle that ends during the wait
		// still sends one more item before the loop exits.
		while (true)
		{
			//戦闘中以外はアイテムコルーチンを停止
			if (OnBattle == 1)
			{
				// Lets the next StartNewGame on the host start a fresh loop.
				HasItemCoroutine = 1;									//コルーチン関数停止フラグを立てる
				yield break;
			}

			//タイミングをランダムで出現させるためランダム処理　ItemWaitFrom～ItemWaitToの数値でランダムに反映
			float waitSecond = Random.Range(ItemWaitFrom, ItemWaitTo);
			//Itemが残る秒数をランダムにするためランダム処理　ItemLifeTimeFrom～ItemLifeTimeToの数値でランダムに反映
			float ItemLifeTime = Random.Range(ItemLifeTimeFrom, ItemLifeTimeTo);
			//先ほどのスクリプトと同じですが、顕現する場所と移動する場所の高さをここで同じに設定するのですが
			//ウィンドウのようなフレームの比率により、表示が合わないことがあります。
			float appearancePosition = Random.Range(-2f, 2f);	//2Dだったのでこんな形になってます、3Dなら2Fを3FにしてZなども同様にする

			//ここで上で決めた時間秒数あわせて一時停止します
			yield return new WaitForSeconds(waitSecond);		//waitSeconsだけ待つ（処理をストップ）

			//アイテム分類の変数
			float itemClassification = Random.value;
			//アイテムの種類(Bullet)
			if (itemClassification < 0.6f)
			{
				//生成するアイテム決める
				ItemNo = Random.Range(0, 5);
				//マルチバージョンのアイテム生成
				RpcCreateItemBulletChange(appearancePosition, ItemLifeTime, ItemNo);
			}
			//アイテムの種類(RecoverHP)
			else if(itemClassification < 0.7f)
			{
				//出現確率をランダムで設定　6:3:1
				float rand = Random.value;

				//60%の確率で出現するアイテム　itemRecoverHP[0]("Recover300")
				if (rand < 0.6f)
				{
					// The first roll sends 60% of spawns to bullets and rolls in [0.6, 0.7), 10%
					// of spawns, to this branch; index 0 takes 60% of those, about 6% of all
					// spawns.
					ItemNo = 0;
				}
				//30%の確率で出現するアイテム　itemRecoverHP[1]("Recover500")
				else if(rand < 0.9f)
				{		
					ItemNo = 1;
				}
				//10%の確率で出現するアイテム　itemRecoverHP[2]("Recover1000")
				else
				{
					ItemNo = 2;
				}

				//マルチバージョンのアイテム生成
				RpcCreateItemRecoverHP(appearancePosition, ItemLifeTime, ItemNo);
			}
			//アイテムの種類
			else
			{
				//出現確率をランダムで設定　5:3.5:1.5
				float rand = Random.value;

				//50%の確率で出現するアイテム　ApidFire[0](1.5秒)
				if (rand < 0.5f)
				{
					// Rolls from 0.7 upward, about 30% of spawns, land in this branch; index 0
					// takes half of them, about 15% overall.
					ItemNo = 0;
				}
				//35%の確率で出現するアイテム　ApidFire[1](0.1秒)
				else if(rand < 0.85f)
				{
					ItemNo = 1;
				}
				//15%の確率で出現するアイテム　ApidFire[2](無制限)
				else
				{
					ItemNo = 2;
				}

				//マルチバージョンのアイテム生成
				RpcCreateItemRapidFire(appearancePosition, ItemLifeTime, ItemNo);
			}
		}
	}

	/***** Rpc関係 *****/
	//アイテムの生成を全クライアントで行うRpc関数
	[ClientRpc]
	private void RpcCreateItemBulletChange(float appearancePosition, float ItemLifeTime, int no)
	{
			//プレハブを生成して、|:パイプでつないだ箇所にすすむ　ここで言うとappearanceからgoへの矢印に当たる部分
			//Instantiateとは「インスタンス化」と言う意味で、一つのオブジェクトの雛形から複製を作ります。
			//複製するオブジェクトを今回はランダムで出現させたい為プレハブという物をつくりました。
			//Itemを一つ作るとInstantiateで複製されより沢山オブジェクトが増えます。
			ItemBullet itemClone = Instantiate(
				//生成するクローン元は引数noで決まる
				itemBullet[no],
				new Vector3(3f, appearancePosition, 0f),
				Quaternion.identity);
			//クローンを作ったのみなので以下は任意です
			GameObject itemObj = itemClone.gameObject;
			// The item moves from (3, p) to (-3, -p) over ItemLifeTime, mirroring its height. For
			// example, p = 1.5 with a lifetime of 4 goes to (-3, -1.5) in 4 seconds, and Destroy
			// is given the same delay.
			itemObj.name = "Item_" + itemNo;
			itemNo++;						//Item番号更新
			
			//生成場所の移動
			//生成したオブジェクトを指定した時間をかけて移動させる オプションをつければ様々なイージングで動かせます
			iTween.MoveTo(itemObj, iTween.Hash("position", new Vector3(-3f, -1 * appearancePosition, 0f), "time", ItemLifeTime, "easeType", "Linear"));
			//Destroyを使い指定した秒後に削除（画面外で消えるように設定）
			Destroy(itemObj, ItemLifeTime);
	}

	//アイテムの生成を全クライアントで行うRpc関数
	[ClientRpc]
	private void RpcCreateItemRecoverHP(float appearancePosition, float ItemLifeTime, int no)
	{
		//プレハブを生成して、|:パイプでつないだ箇所にすすむ　ここで言うとappearanceからgoへの矢印に当たる部分
		//Instantiateとは「インスタンス化」と言う意味で、一つのオブジェクトの雛形から複製を作ります。
		//複製するオブジェクトを今回はランダムで出現させたい為プレハブという物をつくりました。
		//Itemを一つ作るとInstantiateで複製されより沢山オブジェクトが増えます。
		ItemRecoverHP itemClone = Instantiate(
			//生成するクローン元は引数noで決まる
			itemRecoverHP[no],
			new Vector3(3f, appearancePosition, 0f),
			Quaternion.identity);
		//クローンを作ったのみなので以下は任意です
		GameObject itemObj = itemClone.gameObject;
		// Named, moved and destroyed exactly as in RpcCreateItemBulletChange, sharing the same
		// itemNo counter.
		itemObj.name = "Item_" + itemNo;
		itemNo++;						//Item番号更新
		
		//生成場所の移動
		//生成したオブジェクトを指定した時間をかけて移動させる オプションをつければ様々なイージングで動かせます
		iTween.MoveTo(itemObj, iTween.Hash("position", new Vector3(-3f, -1 * appearancePosition, 0f), "time", ItemLifeTime, "easeType", "Linear"));
		//Destroyを使い指定した秒後に削除（画面外で消えるように設定）
		Destroy(itemObj, ItemLifeTime);
	}

	//アイテムの生成を全クライアントで行うRpc関数
	[ClientRpc]
	private void RpcCreateItemRapidFire(float appearancePosition, float ItemLifeTime, int no)
	{
		//プレハブを生成して、|:パイプでつないだ箇所にすすむ　ここで言うとappearanceからgoへの矢印に当たる部分
		//Instantiateとは「インスタンス化」と言う意味で、一つのオブジェクトの雛形から複製を作ります。
		//複製するオブジェクトを今回はランダムで出現させたい為プレハブという物をつくりました。
		//Itemを一つ作るとInstantiateで複製されより沢山オブジェクトが増えます。
		ItemRapidFire itemClone = Instantiate(
			//生成するクローン元は引数noで決まる
			itemRapidFire[no],
			new Vector3(3f, appearancePosition, 0f),
			Quaternion.identity);
		//クローンを作ったのみなので以下は任意です
		GameObject itemObj = itemClone.gameObject;
		// Shares the itemNo counter with the other two spawn Rpcs, so names stay unique across all
		// item kinds.
		itemObj.name = "Item_" + itemNo;
		itemNo++;						//Item番号更新
		
		//生成場所の移動
		//生成したオブジェクトを指定した時間をかけて移動させる オプションをつければ様々なイージングで動かせます
		iTween.MoveTo(itemObj, iTween.Hash("position", new Vector3(-3f, -1 * appearancePosition, 0f), "time", ItemLifeTime, "easeType", "Linear"));
		//Destroyを使い指定した秒後に削除（画面外で消えるように設定）
		Destroy(itemObj, ItemLifeTime);
	}

	//連射アイテムの変更処理関数
	public void ChangeRapidFire(int originPlayerType,float originShotDelay,float itemTime)
	{
		//自分のプレイヤー　「１」
		if(originPlayerType == 0)
		{
			//チェックする必要はないが、念のためチェック処理を入れておく
			if (player_1.netId == myNetID)
			{
				//連射コルーチン開始
				StartCoroutine(RapidFireCoroutineMulti(originPlayerType, originShotDelay, itemTime));
			}
		}
		//自分のプレイヤー　「２」
		else
		{
			//チェックする必要はないが、念のためチェック処理を入れておく
			if (player_2.netId == myNetID)
			{
				//連射コルーチン開始
				StartCoroutine(RapidFireCoroutineMulti(originPlayerType, originShotDelay, itemTime));
			}
		}
	}

	//連射アイテムの変更処理コルーチン関数
	IEnumerator RapidFireCoroutineMulti(int originPlayerType,float originShotDelay,float itemTime)
	{
		// Sets the new delay and increments onRapidFire before the count is captured below.
		baseRapidSet(1, originPlayerType,originShotDelay);			//ここで指定のプレイヤーの弾の発射間隔が変更される

		//現在の状態を保持する変数
		int currentOnRapidFire = playerTanks[originPlayerType].onRapidFire;

		//itemTime秒待つ
		yield return new WaitForSeconds(itemTime);					//指定した秒だけコルーチン関数を止める

		//アイテムを使用して、時間がたつ前にもう一回アイテムを使用していた場合
		if(currentOnRapidFire != playerTanks[originPlayerType].onRapidFire)
		{
			// Trace: a first pickup takes onRapidFire from -1 to 0 and captures 0, and a second
			// takes it to 1 and captures 1. When the first wakes, 0 is not 1, so it exits and only
			// the newest pickup restores the delay.
			yield break;
		}

		// Only the coroutine whose pickup is still the latest gets here.
		baseRapidSet(0, originPlayerType);							//Tankでの発射間隔を戻す
	}

	//タンクの弾の発射間隔の設定
	void baseRapidSet(int rapidType, int playerType, float originShotDelay = 0)
	{
		//アイテム状態を元に戻す
		if(rapidType == 0)
		{
			//アイテム時間が終わったので、発射間隔を元に戻す
			playerTanks[playerType].InitializeShotDelay();
			// -1 is the resting value, which the next pickup's increment turns into 0.
			playerTanks[playerType].onRapidFire = -1;			//アイテム判定用の変数を-1にして基本状態に戻す 
		}
		//アイテムを使用する
		else
		{
			//発射間隔を保存した数値に変更する
			playerTanks[playerType].shotDelay = originShotDelay;

			// Each pickup changes the count, which lets RapidFireCoroutineMulti tell whether a
			// newer pickup has taken over.
			playerTanks[playerType].onRapidFire++;				//複数回アイテムを取ったときの為に利用
		}
	}

	//Bullet状態変更処理
	public void BulletChangeMulti(int playerType,int ItemNo)
	{
		// The server broadcasts the change; a client instead asks the server through its tank's
		// Command, since only the server can send a ClientRpc.
		if (isServer == true)
		{
			//自分のプレイヤー　「１」
			if(playerType == 0)
			{
				// Acts only when the player who picked up the item is this peer's own player.
				if (player_1.netId == myNetID)
				{
					//ここでクライアント(IsClient)も呼ばれる
					RpcBulletChangeMulti(playerType, ItemNo);
				}
			}
			//自分のプレイヤー　「２」
			else
			{
				if (player_2.netId == myNetID)
				{
					//ここでクライアント(IsClient)も呼ばれる
					RpcBulletChangeMulti(playerType, ItemNo);
				}
			}
		}
		else
		{
			//自分のプレイヤー　「１」
			if(playerType == 0)
			{
				//チェックする必要はないが、念のためチェック処理を入れておく
				if (player_1.netId == myNetID)
				{
					// The client routes the request through its own listed tank's Command and does
					// not change the bullet locally here.
					playerTanks[playerType].CmdTankBulletChange(playerType,ItemNo);
				}
			}
			//自分のプレイヤー　「２」
			else
			{
				//チェックする必要はないが、念のためチェック処理を入れておく
				if (player_2.netId == myNetID)
				{
					playerTanks[playerType].CmdTankBulletChange(playerType,ItemNo);
				}
			}
		}
	}

	//バレット状態変更の根本の処理
	public void baseBulletChangeMulti(int playerType,int ItemNo)
	{
		// FindObjectOfType returns the first active BulletManagerMulti it finds, and the calls
		// below use that one.
		BulletManagerMulti bulletManager = FindObjectOfType<BulletManagerMulti>();
		// A playerType of 0 selects player 1 and any other value selects player 2.
		if(playerType == 0)
		{
			// The tank's CurrentBulletNo and the static per-player slot both get the new index
			// before ChangeBullet runs.
			player_1.gameObject.GetComponent<Tank>().CurrentBulletNo = ItemNo;
			BulletManagerMulti.playerBullet_1 = ItemNo;
			bulletManager.ChangeBullet();
		}
		else
		{
			player_2.gameObject.GetComponent<Tank>().CurrentBulletNo = ItemNo;
			BulletManagerMulti.playerBullet_2 = ItemNo;
			bulletManager.ChangeBullet();
		}
	}

	//BulletStatus処理変更(全クライアント実行)
	[ClientRpc]
	private void RpcBulletChangeMulti(int playerType,int ItemNo)
	{
		baseBulletChangeMulti(playerType,ItemNo);
	}

	/// <summary>
	/// The OnBattle guard makes repeat calls do nothing until StartNewGame sets it back to 0.
	/// </summary>
	public void DispResultScene()
	{
		//バグで２回以上リザルトへ遷移する可能性があるので一応一度リザルトへいく処理を呼び出したら１になるようしとく
		if (OnBattle == 0)
		{
			// Also makes the item loop exit at its next check.
			OnBattle = 1;											//OnBattleを１→戦闘終了状態

			// アイテムコルーチンを再起動可能にする
			HasItemCoroutine = 1;

			//playerTanks初期化
			playerTanks = new List<Tank>();

			// Only the server triggers the scene change on all clients; a client calling this only
			// records the end of battle.
			if(isServer == true)
			{
				//全クライアントへリザルトへ遷移する通知
				RpcResultScene();
			}
		}
	}

	//リザルトシーンにいく処理について
	private void baseResultScene()
	{
		LobbyManager lobbyManager = FindObjectOfType<LobbyManager> ();			//LobbyManager参照

		// Passes whether this peer is the server, so the lobby can choose the scene for that role.
		lobbyManager.ChangeScene (isServer);									//オンライン、オフラインのシーン判定
	}
	
	[ClientRpc]
	private void RpcResultScene()
	{
		//全クライアントでリザルトシーンへの遷移	
		baseResultScene();
	}

	//Itemの破壊処理
	public void ItemDestroy(int destroyType ,string itemObjName,int playerType,string bulletName)
	{
		// The server removes the item through an Rpc, which also reaches the host. A client
		// removes the item locally at once and then sends a Command, so the other peers hear of it
		// through the server.
		if (isServer == true)
		{
			//自分のプレイヤー　「１」
			if(playerType == 0)
			{
				// Only the player who owns this peer triggers the removal.
				if (player_1.netId == myNetID)
				{
					//自分の場合はCmdが送られる際、ただ飛んでくるだけで意味はないから
					//他クライアントにクローズ中の表示を適応させたい場合のみClientRpc(MultiItemDestroy)を使う
					RpcMultiItemDestroy(destroyType,itemObjName,bulletName);
				}
			}
			//自分のプレイヤー　「２」
			else
			{
				if (player_2.netId == myNetID)
				{
					//自分の場合はCmdが送られる際、ただ飛んでくるだけで意味はないから
					//他クライアントにクローズ中の表示を適応させたい場合のみClientRpc(MultiItemDestroy)を使う
					RpcMultiItemDestroy(destroyType,itemObjName,bulletName);
				}
			}
		}
		//クライアント実行(サーバーに呼び出しを受け取ってもらうが、発射したら自分の処理を抜けているので)
		else
		{
			//自分のプレイヤー　「１」
			if(playerType == 0)
			{
				if (player_1.netId == myNetID)
				{
					//クライアントでヒットエフェクト・Destroyり　ここだけはローカルで実施
					//座標情報を使うため、Bullet,Cannon,itemObjに座標をシンクロ
					//NetworkTransformを切る場合Bullet,Cannonのシンクロをきっていても言えることでrigision.point座標はブレてしまうので、
					//CannonのNetworkTransformをそのままに、解決方法をとる場合にはBullet,itemObjのみならシンクロしていればOK
					baseMultiItemDestroy(destroyType, itemObjName, bulletName);

					// Runs after the local removal, so this client's own view does not wait on the
					// network.
					playerTanks[playerType].CmdMultiItemDestroy(destroyType, itemObjName, bulletName);
				}
			}
			//自分のプレイヤー　「２」
			else
			{
				if (player_2.netId == myNetID)
				{
					//クライアントでヒットエフェクト・Destroyり　ここだけはローカルで実施
					//座標情報を使うため、Bullet,Cannon,itemObjに座標をシンクロ
					//NetworkTransformを切る場合Bullet,Cannonのシンクロをきっていても言えることでrigision.point座標はブレてしまうので、
					//CannonのNetworkTransformをそのままに、解決方法をとる場合にはBullet,itemObjのみならシンクロしていればOK
					baseMultiItemDestroy(destroyType, itemObjName, bulletName);

					playerTanks[playerType].CmdMultiItemDestroy(destroyType, itemObjName, bulletName);
				}
			}
		}
	}

	//Item・tankBullet実行処理(クローズ中はヒットエフェクトも出さないし、もちろんItemの性能も出さない)
	public void baseMultiItemDestroy(int destroyType, string itemObjName,string bulletName)
	{
		//サーバーは通信ラグが発生するので、ヒットはクライアントで確認できるようにしている
		//もしアイテムbulletも存在していた場合.Destoryを実行する(bullet:ItemとPlayer共に消去・item:Playerのみ消去
		if(GameObject.Find(itemObjName) != null)
		{
			// Nothing happens unless both the item and the bullet are still found by name, which
			// also covers a second call for objects that are already gone.
			if(GameObject.Find(bulletName))
			{
				// GameObject.Find returns the first active object with that name, so the name must
				// be unique; itemNo keeps spawned item names distinct.
				GameObject itemObj = GameObject.Find(itemObjName).gameObject;
				GameObject bullet = GameObject.Find(bulletName).gameObject;
				// A destroyType of 0 removes both at once; any other value removes the item now
				// and leaves the bullet until its own lifeTime has passed.
				if(destroyType == 0)								//自分のacionが外れてItem or Bullet以外に衝突した場合or自分が当たった場合
				{
					Destroy(bullet);
					Destroy(itemObj);
				}
				else												//敵のactionで当たった時
				{
					Destroy(bullet, bullet.GetComponent<Bullet>().lifeTime);			//Bulletを消す
					Destroy(itemObj);									//Itemのみ消す
				}
			}
		}
	}

	//BulletItemの破壊Rpc実行処理本体(全クライアント実行)
	[ClientRpc]
	public void RpcMultiItemDestroy(int destroyType, string itemObjName,string bulletName)
	{
		baseMultiItemDestroy(destroyType, itemObjName,bulletName);
	}
}
