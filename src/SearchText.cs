/*
 * Animates a "Searching" label by moving a bar marker one step right along 14 dashes every 0.1
 * seconds, then wrapping back to the left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SearchText : MonoBehaviour {
    Text searchText;
	// Use this for initialization
	void Start () {
        searchText = gameObject.GetComponent<Text>();
        StartCoroutine(DispChangeTextCoroutine());
	}

    void Update() {
        
    }

    void OnEnable() {
        StartCoroutine(DispChangeTextCoroutine());
    }

    IEnumerator DispChangeTextCoroutine() {
        int front = 0;
        int end = 14;
        while (true) {
            // On first enable, OnEnable runs before Start has found the Text, so that coroutine
            // ends here and the one Start launches keeps running.
            if (searchText == null) { yield break; }
            searchText.text = "Searching\n";
            for(int i = 0; i < front; ++i){
                searchText.text += "-";
            }
            searchText.text += "|";
            for(int i = 0; i < end; ++i){
                searchText.text += "-";
            }
            
            yield return new WaitForSeconds(0.1f);

            front += 1;
            end -= 1;

            if(end < 0){
                front = 0;
                end = 14;
            }
        }
        
        
    }
}
