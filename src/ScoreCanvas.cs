/*
 * Shows saved win records on a score screen. Start finds eight Text labels under scoreCanvas by
 * child path, then fills them through Renew. Renew copies PlayerWin and EnemyWin at indices 0 to 2
 * into labels 0 to 5, and MultiRecord 0 and 1 into labels 6 and 7, all read from
 * ManageData.LoadData. Call Renew again after the data changes to refresh the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCanvas : MonoBehaviour {
    public GameObject scoreCanvas;
    Text[] scoreCanvasText = new Text[10];

	// Use this for initialization
	void Start () {
        // These paths must match the canvas hierarchy, or the GetComponent call fails on a missing
        // child.
        scoreCanvasText[0] = scoreCanvas.transform.FindChild("nezumiEL/Text1").GetComponent<Text>();
        scoreCanvasText[1] = scoreCanvas.transform.FindChild("nezumiEL/Text2").GetComponent<Text>();
        scoreCanvasText[2] = scoreCanvas.transform.FindChild("kumaEL/Text1").GetComponent<Text>();
        scoreCanvasText[3] = scoreCanvas.transform.FindChild("kumaEL/Text2").GetComponent<Text>();
        scoreCanvasText[4] = scoreCanvas.transform.FindChild("ribonEL/Text1").GetComponent<Text>();
        scoreCanvasText[5] = scoreCanvas.transform.FindChild("ribonEL/Text2").GetComponent<Text>();
        scoreCanvasText[6] = scoreCanvas.transform.FindChild("multiEL/Text1").GetComponent<Text>();
        scoreCanvasText[7] = scoreCanvas.transform.FindChild("multiEL/Text2").GetComponent<Text>();

        Renew();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // CPU戦、記録の更新
    public void Renew() {
        // Each label pair holds player wins, then enemy wins, for one CPU opponent.
        scoreCanvasText[0].text = ManageData.LoadData.PlayerWin[0].ToString();
        scoreCanvasText[1].text = ManageData.LoadData.EnemyWin[0].ToString();
        scoreCanvasText[2].text = ManageData.LoadData.PlayerWin[1].ToString();
        scoreCanvasText[3].text = ManageData.LoadData.EnemyWin[1].ToString();
        scoreCanvasText[4].text = ManageData.LoadData.PlayerWin[2].ToString();
        scoreCanvasText[5].text = ManageData.LoadData.EnemyWin[2].ToString();
        scoreCanvasText[6].text = ManageData.LoadData.MultiRecord[0].ToString();
        scoreCanvasText[7].text = ManageData.LoadData.MultiRecord[1].ToString();
    }
}
