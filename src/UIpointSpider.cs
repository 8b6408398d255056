/*
 * Health bar for a spider enemy: every frame fillAmount is set to Hp over InitHp read from the
 * SpiderMoster on this object, e.g. 10 of 100 gives 0.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIpointSpider : MonoBehaviour {
    private float HP;
    private float InitHp;
    public Image Hpinfo;
    public SpiderMoster SpiderHPinfo;
    // Use this for initialization
    void Start () {
        Hpinfo.GetComponent<Image>();
        Hpinfo.fillAmount = 1;
        SpiderHPinfo = transform.GetComponent<SpiderMoster>();
    }
	
	// Update is called once per frame
	void Update () {
        HP = SpiderHPinfo.Hp;
        InitHp = SpiderHPinfo.InitHp;
        if (Hpinfo.fillAmount >= 0)
        {
            Hpinfo.fillAmount = HP / InitHp;
        }
        else Hpinfo.fillAmount = 0; 
    }
}
