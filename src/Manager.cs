/*
 * Runs repeated rounds of a two-tank battle and the result screen between them. Start looks up the
 * UI texts and spawns the win and loss stand objects for the selected story, then StartNewGame
 * spawns both tanks, binds the input buttons and runs the countdown. The static OnBattle is 0
 * while a round runs and 1 once DisplayContinueView ends it. That change ends the item spawn loop
 * and lets the result sequence reach its stand spin and ad step; setting it back to 0 on restart
 * stops both. Rapid-fire pickups are timed per tank with a counter, so only the latest pickup
 * restores the normal shot delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour {

    public GameObject inputMove;
    public GameObject inputShotLeft;
    public GameObject inputShotCenter;
    public GameObject inputShotRight;

    public Canvas UiCanvas;
    private Text CountDownText;
    private Text WinnerText;
    private Text PlayerWinCount;
    private Text EnemyWinCount;
    /// <summary>
    /// Index 0 is blank, so the countdown opens with half a second of empty text before "3".
    /// </summary>
    private string[] StartingString = { "", "3", "2", "1", "START!!" };
    /// <summary>
    /// Read by position: 0 for a draw, 1 when the player wins, 2 when the player loses.
    /// </summary>
    private string[] WinnerString = { "Draw", "You Win", "You Lose" };

    public Light DirectionalLight;
    public Light SpotlightPlayer;
    public Light SpotlightEnemy;
    public Light SpotlightCenter;

	public ItemBullet[]  itemBullet= new ItemBullet [5];
    /// <summary>
    /// Scratch index that each item creator overwrites before its Instantiate; it carries nothing
    /// between calls.
    /// </summary>
    private int ItemNo;
    public ItemRecoverHP[]  itemRecoverHP= new ItemRecoverHP [3];
    public ItemRapidFire[]  itemRapidFire= new ItemRapidFire [3];

    /// <summary>
    /// Static, so any script can read whether the round has ended; 0 means fighting, 1 means the
    /// result screen.
    /// </summary>
    public static int OnBattle;
    public UnityAdsScript UnityAds;
    public GoogleAdsScript GoogleAds;
    /// <summary>
    /// Lifetime and wait ranges in seconds, each drawn anew for every item by
    /// DisplayNewItemCoroutine.
    /// </summary>
    public float ItemLifeTimeFrom = 3.0F;
    public float ItemLifeTimeTo = 5.0F;
    public float ItemWaitFrom = 3.0F;
    public float ItemWaitTo = 5.0F;
    public HPManager HPManager;

    private Tank PlayerTank;
    private Tank EnemyTank;
    /// <summary>
    /// Index 0 is the player's tank; the enemy uses the index equal to the story number.
    /// </summary>
    public Tank[] Tank = new Tank[2];

    public static int OnNetwork;
    public GameObject PlayerWithStandPrefab;
    public GameObject TankWithStandPrefab;
    public GameObject[] EnemyWithStandPrefab = new GameObject[3];

    /// <summary>
    /// These stand references are static, so Start replaces them in each new scene with fresh
    /// instances.
    /// </summary>
    private static GameObject PlayerWithStand;
    private static GameObject EnemyWithStand;

    public GameObject PlayerTearWithStandPrefab;
    public GameObject[] EnemyTearWithStandPrefab = new GameObject[3];

    private static GameObject PlayerTearWithStand;
    private static GameObject EnemyTearWithStand;

    private static GameObject TankWithStand;

    /// <summary>
    /// Guards against a second item loop. It is cleared when a loop starts and set back to 1 by
    /// the loop itself, once it sees OnBattle == 1 at the top of an iteration, or when the scene
    /// is left, since the loop ends with it. The flag is static, so it carries over a scene reload.
    /// </summary>
    private static int HasItemCoroutine = 1;

    // Use this for initialization
    void Start () {

        CountDownText = UiCanvas.transform.FindChild("CountDown").GetComponent<Text>();
        WinnerText = UiCanvas.transform.FindChild("Winner").GetComponent<Text>();
        PlayerWinCount = UiCanvas.transform.FindChild("PlayerWinCount").GetComponent<Text>();
        EnemyWinCount = UiCanvas.transform.FindChild("EnemyWinCount").GetComponent<Text>();

        // The saved win arrays are indexed by story minus one, so story 1 reads element 0.
        PlayerWinCount.text = ManageData.LoadData.PlayerWin[CurrentState.SelectedStory-1].ToString();
        EnemyWinCount.text = ManageData.LoadData.EnemyWin[CurrentState.SelectedStory-1].ToString();

        PlayerWithStand = Instantiate(PlayerWithStandPrefab);       //プレイヤー勝利表示
        PlayerTearWithStand = Instantiate(PlayerTearWithStandPrefab);   //プレイヤー敗北表示

        // Stories 1 to 3 map to stand prefab indexes 0 to 2; another story value instantiates no
        // enemy stand here.
        if (CurrentState.SelectedStory == 1)
        {
            EnemyWithStand = Instantiate(EnemyWithStandPrefab[0]);      //敵（戦車のみ）勝利表示
            EnemyTearWithStand = Instantiate(EnemyTearWithStandPrefab[0]);  //敵（戦車のみ）敗北表示
        }
        else if (CurrentState.SelectedStory == 2)
        {
            EnemyWithStand = Instantiate(EnemyWithStandPrefab[1]);      //敵（DM1）勝利表示　　
            EnemyTearWithStand = Instantiate(EnemyTearWithStandPrefab[1]);  //敵（DM1）敗北表示
        }
        else if (CurrentState.SelectedStory == 3)
        {
            EnemyWithStand = Instantiate(EnemyWithStandPrefab[2]);      //敵（DM2）勝利表示
            EnemyTearWithStand = Instantiate(EnemyTearWithStandPrefab[2]);  //敵（DM2）敗北表示
        }

        TankWithStand = Instantiate(TankWithStandPrefab);               //中心の戦車

        StartNewGame();
        StartCoroutine(DollyBackMainCameraCoroutine());

    }
	
    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Shared by Start and PushReStartBtn, so it first turns off every stand and spotlight the
    /// result screen enabled and brings the directional light back to 1.2, the value the fade
    /// starts from.
    /// </summary>
    void StartNewGame() {

        //--勝利表示非表示--
        PlayerWithStand.SetActive(false);
        EnemyWithStand.SetActive(false);
        PlayerTearWithStand.SetActive(false);
        EnemyTearWithStand.SetActive(false);
        TankWithStand.SetActive(false);

        DirectionalLight.gameObject.SetActive(true);
        DirectionalLight.intensity = 1.2F;
        SpotlightPlayer.gameObject.SetActive(false);
        SpotlightEnemy.gameObject.SetActive(false);
        SpotlightCenter.gameObject.SetActive(false);
        //--勝利表示非表示ここまで--

        PlayerTank = Instantiate(Tank[0], new Vector3(0,-4,0), Quaternion.identity);
                //プレイヤーの操作
        inputMove.SetActive(true);
        inputShotLeft.SetActive(true);
        inputShotCenter.SetActive(true);
        inputShotRight.SetActive(true);
                //ボタンと戦車を紐付ける
        inputMove.GetComponent<PlayerInputMove>().ObjInitializeFromDashManager(PlayerTank);
        inputShotLeft.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(PlayerTank);
        inputShotCenter.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(PlayerTank);
        inputShotRight.GetComponent<PlayerInputShot>().ObjInitializeFromDashManager(PlayerTank);

        //prefabから敵戦車複製
        if (CurrentState.SelectedStory == 1)
        {
            // The enemy tank index is the story number itself, unlike the stand prefabs, which use
            // story minus one.
            EnemyTank = Instantiate(Tank[1], new Vector3(0, 3.0F, 0), Quaternion.identity);
        }
        else if (CurrentState.SelectedStory == 2)
        {
            EnemyTank = Instantiate(Tank[2], new Vector3(0, 3.0F, 0), Quaternion.identity);
        }
        else if (CurrentState.SelectedStory == 3)
        {
            EnemyTank = Instantiate(Tank[3], new Vector3(0, 3.0F, 0), Quaternion.identity);
        }
        
        HPManager.InitializeHP();

        WinnerText.gameObject.SetActive(false);
        PlayerWinCount.gameObject.SetActive(false);
        EnemyWinCount.gameObject.SetActive(false);
        // The countdown reads PlayerTank and EnemyTank at once, so it has to start after both are
        // spawned.
        StartCoroutine(CountdownCoroutine());
        OnBattle = 0;
        // On restart, a loop still waiting inside its delay keeps running, since OnBattle is 0
        // again before it checks. It has not reset the flag, so no second loop starts and exactly
        // one stays active.
        if (HasItemCoroutine == 1)
        {
		    StartCoroutine(DisplayNewItemCoroutine());
            HasItemCoroutine = 0;
        }
	}

	IEnumerator DollyBackMainCameraCoroutine()
	{
		// The camera is placed low and tilted, then after 0.3 s eases over 1.2 s to (0,0,-10) with
		// no rotation.
		Camera.main.transform.position = new Vector3(0, -9.04F, -4.19F);
        Camera.main.transform.rotation = Quaternion.Euler(300, 0, 0);
        yield return new WaitForSeconds(0.3F);
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0, 0, -10), "time", 1.2F, "easeType", "easeInQuad"));
        iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", Vector3.zero, "time", 1.2F, "easeType", "easeInQuad"));
	}

    //カウントダウン
    IEnumerator CountdownCoroutine()
    {
        // Shooting stays off for the first 2 s of the 2.5 s countdown and turns on together with
        // "START!!".
        PlayerTank.canShot = EnemyTank.canShot = false;
        CountDownText.gameObject.SetActive(true);

        CountDownText.text = StartingString[0];
        yield return new WaitForSeconds(0.5F);

        CountDownText.text = StartingString[1];
        yield return new WaitForSeconds(0.5F);

        CountDownText.text = StartingString[2];
        yield return new WaitForSeconds(0.5F);

        CountDownText.text = StartingString[3];
        yield return new WaitForSeconds(0.5F);

        CountDownText.text = StartingString[4];
        PlayerTank.canShot = EnemyTank.canShot = true;
        yield return new WaitForSeconds(0.5F);

        CountDownText.text = string.Empty;
        CountDownText.gameObject.SetActive(false);
    }

    public void DisplayContinueView() {
        // Setting 1 here ends the item loop at its next check and lets the result coroutine run
        // past its final wait.
        OnBattle = 1;
        inputMove.SetActive(false);
        inputShotLeft.SetActive(false);
        inputShotCenter.SetActive(false);
        inputShotRight.SetActive(false);
        StartCoroutine(DisplayContinueViewCoroutine());
    }

    IEnumerator DisplayContinueViewCoroutine() {
        GoogleAds.RequestBanner();
        // A draw needs both HPs at or below 0; any positive player HP counts as a win whatever the
        // enemy's HP.
        if (HPManager.playerHP <= 0 && HPManager.enemyHP <= 0)
        {
            WinnerText.text = WinnerString[0];
        }
        else if (HPManager.playerHP > 0)
        {
            WinnerText.text = WinnerString[1];
        }
        else
        {
            WinnerText.text = WinnerString[2];
        }
        //--合計3秒かけて勝敗表示--
        WinnerText.gameObject.SetActive(true);
        // iTween calls OnUpdateIntensity by name each frame, dimming the light from 1.2 to 0 over
        // 1.5 s, and the wait below lines up with it.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.2F, "to", 0F, "time", 1.5F, "onupdatetarget", this.gameObject, "onupdate", "OnUpdateIntensity"));
        yield return new WaitForSeconds(1.5F);
        DirectionalLight.gameObject.SetActive(false);

        // The same three-way test as above picks which stands and spotlight appear once the light
        // is off.
        if (HPManager.playerHP <= 0 && HPManager.enemyHP <= 0)
        {
            WinnerText.text = WinnerString[0];
            PlayerTearWithStand.SetActive(true);
            EnemyTearWithStand.SetActive(true);

        }
        else if (HPManager.playerHP > 0)
        {
            PlayerWithStand.SetActive(true);
            EnemyTearWithStand.SetActive(true);
            SpotlightPlayer.gameObject.SetActive(true);

            // The value returned by ManageData for the current story replaces the count shown
            // since Start.
            PlayerWinCount.text = ManageData.PlayerWin(CurrentState.SelectedStory).ToString();
        }
        else
        {
            PlayerTearWithStand.SetActive(true);
            EnemyWithStand.SetActive(true);
            SpotlightEnemy.gameObject.SetActive(true);

            EnemyWinCount.text = ManageData.EnemyWin(CurrentState.SelectedStory).ToString();
        }
        TankWithStand.SetActive(true);
        SpotlightCenter.gameObject.SetActive(true);

        PlayerWinCount.gameObject.SetActive(true);
        EnemyWinCount.gameObject.SetActive(true);

        //--Itemタグの付いたオブジェクトをすべて破壊--
        GameObject[] items = GameObject.FindGameObjectsWithTag("Item");
        // Items already on the field are removed so none stay visible behind the result screen.
        foreach (GameObject item in items)
        {
            Destroy(item);
        }

        UiCanvas.transform.FindChild("ContinueButton").gameObject.SetActive(true);
        // The stands begin spinning and the ad shows only after the full 3 s result sequence, and
        // not at all once a restart has begun the next round.
        yield return new WaitForSeconds(1.5F);
        // If a restart has already set OnBattle back to 0 during this wait, the stands do not spin
        // and no ad is shown.
        if (OnBattle == 0) { yield break; }
        RotateObj(PlayerWithStand);
        RotateObj(EnemyWithStand);
        RotateObj(PlayerTearWithStand);
        RotateObj(EnemyTearWithStand);
        RotateObj(TankWithStand);

        UnityAds.DispAds();
    }

    void OnUpdateIntensity(float value)
    {
        DirectionalLight.intensity = value;
    }

    /// <summary>
    /// Re-queues itself through oncomplete, giving one full turn every 7 s, until OnBattle goes
    /// back to 0. The "RotateObj" string must keep matching this method name.
    /// </summary>
    void RotateObj(GameObject obj)
    {

        // Checked only when a turn ends, so a stand that is mid-turn at restart still finishes its
        // current 7 s turn.
        if (OnBattle == 0){return;}
        iTween.RotateAdd(obj, iTween.Hash("y", 360, "time", 7F, "oncomplete", "RotateObj", "oncompletetarget", this.gameObject, "oncompleteparams", obj, "easeType", "linear"));
    }

    public void PushReturnStartSceneBtn(){
        UiCanvas.transform.FindChild("ContinueButton").gameObject.SetActive(false);
        HasItemCoroutine = 1;
        SceneManager.LoadScene("StartScene");
    }

    public void PushReStartBtn()
    {
        UiCanvas.transform.FindChild("ContinueButton").gameObject.SetActive(false);
        //既に敵や味方プレイヤー戦車が作られていたら破棄
        if (PlayerTank)
        {
            Destroy(PlayerTank.gameObject);
        }
        if (EnemyTank)
        {
            Destroy(EnemyTank.gameObject);
        }

        // The banner requested when the result screen opened is released here before the next
        // round.
        GoogleAds.OnDestroy();
        StartNewGame();
    }
	//--アイテムを入手するためのコルーチン--
	IEnumerator DisplayNewItemCoroutine()
	{
		while (true)
		{
			// Checked only at the top of an iteration, so a wait already under way still ends with
			// one more item spawning.
			if(OnBattle == 1)
			{
				HasItemCoroutine = 1;
				yield break;
			}
            // Each item gets its own delay, lifetime and height. The next delay starts right after
            // a spawn, so items can overlap.
            float waitSecond 		= Random.Range(ItemWaitFrom, ItemWaitTo);	//アイテム出現までの秒数
			float ItemLifeTime 		= Random.Range(ItemLifeTimeFrom, ItemLifeTimeTo);	//アイテムの寿命
			float appearancePosition= Random.Range(-2.0F, 2.0F);						//アイテムの出現する位置
			
            yield return new WaitForSeconds(waitSecond);	//アイテム出現までの秒数

			float itemClassification = Random.value;		//アイテムの種別
			GameObject obj;
			// One draw picks the kind: below 0.5 bullet change (50%), below 0.8 HP recovery (30%),
			// else rapid fire (20%).
			if (itemClassification <0.5F){
				obj = CreateItemBulletChange(appearancePosition).gameObject;
			} else 	if (itemClassification <0.8F){
				obj = CreateItemRecoverHP(appearancePosition).gameObject;
			} else {
				obj = CreateItemRapidFire(appearancePosition).gameObject;
			}

			// The item crosses the field from (3, p) to (-3, -p); for p = 1.5 it goes from (3,
			// 1.5) to (-3, -1.5).
			iTween.MoveTo(obj, iTween.Hash("position", new Vector3(-3F, -1 * appearancePosition, 0), "time", ItemLifeTime, "easeType", "Linear"));
			// Destroy runs on the same lifetime as the move, so the item disappears as it reaches
			// its end point.
			Destroy(obj, ItemLifeTime);
		}
	}
	
    //--弾を変更するアイテムを生成する--
    ItemBullet CreateItemBulletChange(float appearancePosition)
	{
		// The integer Range excludes its upper bound, giving 0 to 4 to match the five bullet
		// items.
		ItemNo = Random.Range (0, 5);
		return Instantiate(itemBullet[ItemNo], new Vector3(3.0F, appearancePosition, 0), Quaternion.identity);
	}
	
	//--体力を回復するアイテムを生成する--
    ItemRecoverHP CreateItemRecoverHP(float appearancePosition)
	{
		float enhanceLevel = Random.value;
		
		// Weights are 60%, 30% and 10% for indexes 0, 1 and 2; a draw of 0.75 picks index 1.
		if (enhanceLevel < 0.6F){
			ItemNo = 0;
		} else if (enhanceLevel < 0.9F){
			ItemNo = 1;
		} else {
			ItemNo = 2;
		}
		return Instantiate(itemRecoverHP[ItemNo], new Vector3(3.0F, appearancePosition, 0), Quaternion.identity);
	}
	
	//--連射力(弾速)を上げるアイテムを生成する--
    ItemRapidFire CreateItemRapidFire(float appearancePosition)
	{
		float fireDelay = Random.value;
		
		// Weights are 50%, 35% and 15%; a draw of 0.9 picks index 2.
		if (fireDelay < 0.50F){
			ItemNo = 0;
		} else if (fireDelay < 0.85F){
			ItemNo = 1;
		} else {
			ItemNo = 2;
		}
		return Instantiate(itemRapidFire[ItemNo], new Vector3(3.0F, appearancePosition, 0), Quaternion.identity);
	}
	
	//--アイテムを入手したときのコルーチン--
	public void ChangeRapidFire(int originPlayerType , float originShotDelay, float itemTime)
	{
		// The timing runs as a coroutine on this Manager, so it continues after the item object is
		// destroyed.
		StartCoroutine(RapidFireCoroutine(originPlayerType, originShotDelay, itemTime));
	}
	
	IEnumerator RapidFireCoroutine(int originPlayerType, float originShotDelay, float itemTime)
	{
		// Type 0 targets the player's tank; any other value targets the enemy's tank.
		if (originPlayerType == 0)
		{
            PlayerTank.shotDelay = originShotDelay;
            PlayerTank.onRapidFire++;
			int currentOnRapidFire = PlayerTank.onRapidFire;
			yield return new WaitForSeconds(itemTime);
            // A later pickup raises the counter, so this earlier run exits and the latest run does
            // the reset. For example, pickups at 0 s and 2 s, each lasting 5 s, keep the fast
            // delay until 7 s.
            if (currentOnRapidFire != PlayerTank.onRapidFire) {yield break;}
			PlayerTank.InitializeShotDelay();
            PlayerTank.onRapidFire = -1;
		}
		else
		{
            EnemyTank.shotDelay = originShotDelay;
            EnemyTank.onRapidFire++;
			int currentOnRapidFire = EnemyTank.onRapidFire;
			yield return new WaitForSeconds(itemTime);
            if (currentOnRapidFire != EnemyTank.onRapidFire) {yield break;}
			EnemyTank.InitializeShotDelay();
            EnemyTank.onRapidFire = -1;
		}
	}

}
