/*
 * Tiles the background with copies of a numbered pattern sprite and keeps separate saved choices
 * for day and night mode. setPattern turns a number into a two-digit sprite name. initPattern then
 * destroys the old tiles and lays a fresh grid between the anchors. nextPattern and prevPattern
 * cycle through 1..numPatterns and save under the current mode's key. setNightMode flips the
 * material's _Invert and reloads that mode's pattern.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BGPatternBuilder : MonoBehaviour {
	public Transform Anchor_UL;
	public Transform Anchor_UR;
	public Transform Anchor_LL;
	
	public tk2dSprite templateSprite;
	
	List<GameObject> sprites;
	
	public Material invertableShader;
	
	public int numPatterns = 9;
	public string defaultPattern = "01";
	public ObscuredInt curPattern = 1;
	
	bool nightMode = false;

	// Use this for initialization
	void Awake () {
		sprites = new List<GameObject>();
		
	}
	
	void Start () {
		// Start always reads the day key; the night pattern loads only once setNightMode(true)
		// runs.
		curPattern = ObscuredPrefs.GetInt ("bgPattern", 1);
		setPattern (curPattern);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void nextPattern() {
		curPattern ++;
		if(curPattern > numPatterns) {
			curPattern = 1;
		}
		
		setPattern(curPattern);
		
		if(nightMode) {
			ObscuredPrefs.SetInt ("bgPatternNight",curPattern);
		} else {
			ObscuredPrefs.SetInt ("bgPattern",curPattern);
		}
		ObscuredPrefs.Save ();
	}
	
	void prevPattern() {
		curPattern --;
		// Stepping back from 1 reaches 0 and wraps to the last pattern, so 1 becomes numPatterns.
		if(curPattern==0) {
			curPattern = numPatterns;
		}
		setPattern(curPattern);
		
		if(nightMode) {
			ObscuredPrefs.SetInt ("bgPatternNight",curPattern);
		} else {
			ObscuredPrefs.SetInt ("bgPattern",curPattern);
		}
		
		ObscuredPrefs.Save ();
	}
	
	public void setPattern(int n) {
		curPattern = n;
		
		string pattern = n + "";
		// Pads single digits so sprite names stay two characters: 3 gives "03", while 12 stays
		// "12".
		if(n<10) {
			pattern = "0" + pattern;
		}
		
		initPattern (pattern);
	}
	
	void initPattern (string pattern) {
		foreach(GameObject sp in sprites) {
			Destroy (sp);
		}
		
		sprites.Clear();
		
		int spId =  templateSprite.GetSpriteIdByName(pattern);
		templateSprite.SetSprite(spId);
		Bounds patternBounds = templateSprite.GetBounds();
		
		float w = patternBounds.extents.x*2;
		float h = patternBounds.extents.y*2;
		
		// Columns cover the anchor width and rows cover 1.5 times the anchor height, both rounded
		// up: a width of 10 with tiles 3 wide gives 4 columns.
		int numX = Mathf.CeilToInt((Anchor_UR.position.x - Anchor_UL.position.x)/w);
		int numY = Mathf.CeilToInt(((Anchor_UL.position.y - Anchor_LL.position.y)*1.5f)/h);
		
		for(int i=0;i<numX;i++) {
			for(int j=0;j<numY;j++) {
				Vector3 pos = Anchor_UL.position;
				// Rows start at this object's own height rather than the upper anchor's, and step
				// downward from there.
				pos.y = transform.position.y;
				pos.x += i*w;
				pos.y -= j*h;
				pos.z = 0;
				
				GameObject o = Instantiate(Resources.Load ("Prefabs/PatternSprite"), 
				                        pos,
				                        Quaternion.identity) as GameObject;
				
				o.GetComponent<tk2dSprite>().SetSprite(spId);
				o.transform.parent = transform;
				o.GetComponent<Renderer>().sortingLayerID = templateSprite.GetComponent<Renderer>().sortingLayerID;
				
				sprites.Add(o);
			}
		}
		
	}
	
	public void setNightMode(bool nightMode) {
		if(nightMode) {
			invertableShader.SetFloat("_Invert",1);
		} else {
			invertableShader.SetFloat("_Invert",0);
		}
		
		this.nightMode = nightMode;
		if(nightMode) {
			curPattern = ObscuredPrefs.GetInt ("bgPatternNight", 2);
		} else {
			curPattern = ObscuredPrefs.GetInt ("bgPattern", 1);
		}
		setPattern(curPattern);
	}
}
