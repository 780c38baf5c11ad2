/*
 * Generates an endless course ahead of the player, one object per frame, keeping the last placed
 * point (loadPos) about render_range ahead. render_range is roughly the distance covered in
 * RENDER_TIME seconds. Every RENDER_TIME seconds a random set of challenge flags is drawn as
 * "upcoming" and the previous set becomes "current". The upcoming flags shape what is generated
 * now, since that terrain is reached about RENDER_TIME later. It also spawns death-ball hazards,
 * eases fog density, updates the score and challenge text, and returns to the menu on a fall or
 * death-ball hit.
 */
using UnityEngine;
using System;
using System.Collections;

using UnityEngine.UI;

public class InfiniteLevelGenerator : MonoBehaviour {

	private int render_range;
	private float START_SPEED = 5f;
	private float FOG_DENSITY = .03f;
	/// <summary>
	/// Share of the gap to the target fog density that is left after one second of easing.
	/// </summary>
	private float FOG_ELACTICITY = .7f;
	/// <summary>
	/// Course distance per challenge tier: each 700 units of z adds one more random challenge draw
	/// per period.
	/// </summary>
	private int CHALLENGE_DIFFICULTY = 700;
	/// <summary>
	/// Seconds per challenge period, and also the look-ahead time used to size render_range.
	/// </summary>
	private float RENDER_TIME = 14;
	private float BASE_GRAVITY = -9.8f;
	private float currentTime;
	private float challengeTime;
	private Vector3 loadPos;
	public Color fogColor;
	public Transform groundBlock;
	ArrayList platformList;
	public Transform deathBall;
	public Transform jumpPowerUp;
	ArrayList deathBallWallList; 
	ArrayList deathBallMineList; 
	ArrayList powerList; 
	public Text currentScore;
	public Text displayChallenge;
	ArrayList whichChallenge;
	ArrayList delayChallenge;
	ArrayList namedChallenge;

	void Start ()
	{
		currentTime = 0;
		challengeTime = 0;
		// At start speed 5 this is 70 units, so the loop places blocks 2 below the player every 5
		// units from its z to 65 ahead: 14 blocks.
		render_range = Convert.ToInt32(START_SPEED*RENDER_TIME);
		loadPos = new Vector3 (transform.localPosition.x, transform.localPosition.y - 2f, transform.localPosition.z);
		platformList = new ArrayList();

		while (loadPos.z - transform.localPosition.z < render_range)
		{
			Transform ground = Instantiate(groundBlock);
			float a = loadPos.x;
			float b = loadPos.y;
			float c = loadPos.z;
			loadPos = loadPos + new Vector3 (0, 0, 5f);
			ground.localPosition = new Vector3 (a,b,c);
			platformList.Add(ground);
		}
		deathBallWallList = new ArrayList();
		deathBallMineList = new ArrayList();
		powerList = new ArrayList();
		Camera.main.backgroundColor = fogColor;
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.ExponentialSquared;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = FOG_DENSITY;
		setUpChallenges();
		updateScoreCard();
		updateChallengeCard();
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentTime += Time.deltaTime;
		challengeTime += Time.deltaTime;
		// Adds an acceleration term scaled by deltaTime; e.g. speed 10, acc 1, dt 0.02 gives 140 +
		// 196·0.02 ≈ 144 units.
		render_range = Convert.ToInt32(getSpeed()*RENDER_TIME+getAcc()*RENDER_TIME*RENDER_TIME*Time.deltaTime);

		generateTerrains();
		deathCubeGeneration();
		// Fog reads the current set because it changes what the player sees now. Index 3 is DEEP
		// FOG, whose target is 2.7 times the base density, 0.081.
		if ((bool) delayChallenge[3]) {
			RenderSettings.fogDensity = FOG_DENSITY*2.7f + Mathf.Pow(FOG_ELACTICITY,Time.deltaTime)*(RenderSettings.fogDensity-FOG_DENSITY*2.7f);
		} else {
			// Frame-rate independent easing: the gap to the target is multiplied by 0.7^dt, so
			// after one second of frames 70% of it remains.
			RenderSettings.fogDensity = FOG_DENSITY + Mathf.Pow(FOG_ELACTICITY,Time.deltaTime)*(RenderSettings.fogDensity-FOG_DENSITY);
		}
		if (challengeTime > RENDER_TIME) {
			challengeTime = 0;
			// The upcoming set becomes current and is then cleared before the new draw.
			for (int a = 0; a < whichChallenge.Count; a ++){
				delayChallenge[a] = whichChallenge[a];
				whichChallenge[a]=false;
			}
			// Integer division: z 1500 gives section 2, so three random indices are drawn. Repeats
			// can hit the same flag, so fewer distinct challenges may result.
			int sectionNo = Convert.ToInt32(transform.localPosition.z)/CHALLENGE_DIFFICULTY;
			for (int a = 0; a <= sectionNo; a ++){
				whichChallenge[UnityEngine.Random.Range(0,whichChallenge.Count)] = true;
			}
			updateChallengeCard();
		}
		updateScoreCard();
		// The limit follows loadPos.y, which SHIFTING EARTH moves, so the run ends 30 below the
		// latest generated height.
		if (transform.localPosition.y < loadPos.y - 30f)
		{
			killPlayer();
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		// Instantiate names copies with a "(Clone)" suffix, so matching the name picks out spawned
		// prefabs of that kind.
		if(other.transform.gameObject.name == "FlyingDeathCube(Clone)")
		{
			killPlayer();
		}
		if(other.transform.gameObject.name == "JumpPowerUp(Clone)")
		{
			((PlayerManager) GetComponent("PlayerManager")).giveExtraJump();
			Destroy(other.transform.gameObject);
		}
	}

	void generateTerrains ()
	{
		// SKY WORLD (index 9) places jump power-ups spaced more tightly instead of ground blocks.
		// Either branch places at most one object per frame, so a sudden rise in render_range is
		// filled over several frames.
		if ((bool) whichChallenge[9]) {
			if (loadPos.z - transform.localPosition.z < render_range)
			{
				Transform ground = Instantiate(jumpPowerUp);
				float a = loadPos.x;
				float b = loadPos.y;
				float c = loadPos.z;
				// Next point: x and y each shift by -1.33 to 1.32, and z advances 3 plus speed
				// times 0 to 0.495.
				loadPos = loadPos + new Vector3 (UnityEngine.Random.Range(-100,100)/75f, UnityEngine.Random.Range(-100,100)/75f, 3f+getSpeed()*(UnityEngine.Random.Range(0,100)/200f));
				if ((bool) whichChallenge[1]) {
					// Range(-100,100) yields -100..99, so the shift is -5 to 4.95. It is added to
					// both this object and loadPos, so later objects continue from the new height.
					float d = UnityEngine.Random.Range(-100,100)/20f;
					b+=d;
					loadPos = loadPos + new Vector3 (0, d,0);
				}
				if ((bool) whichChallenge[2]) {
					float e = UnityEngine.Random.Range(-100,100)/20f;
					a += e;
					loadPos = loadPos + new Vector3 (e,0,0);
				}
				if ((bool) whichChallenge[5]) {
					// SEPARATING EARTH widens the gap by 0 to 0.33 times speed here, against 0 to
					// 1.98 times speed in the ground branch.
					float e = getSpeed()*(UnityEngine.Random.Range(0,100)/300f);
					c += e;
					loadPos = loadPos + new Vector3 (0,0,e);
				}
				ground.localPosition = new Vector3 (a,b,c);
				powerList.Add(ground);
				if ((bool)whichChallenge[8]){
					ground.transform.localScale = new Vector3(2,2,2);
				}
			}
		} else {
			if (loadPos.z - transform.localPosition.z < render_range)
			{
				Transform ground = Instantiate(groundBlock);
				float a = loadPos.x;
				float b = loadPos.y;
				float c = loadPos.z;
				// Base gap of 5 plus speed times 0 to 0.99; at speed 5 that is 5 to about 10
				// units.
				loadPos = loadPos + new Vector3 (0, 0, 5f + getSpeed()*(UnityEngine.Random.Range(0,100)/100f));
				if ((bool) whichChallenge[1]) {
					float d = UnityEngine.Random.Range(-100,100)/20f;
					b+=d;
					loadPos = loadPos + new Vector3 (0, d,0);
				}
				if ((bool) whichChallenge[2]) {
					float e = UnityEngine.Random.Range(-100,100)/20f;
					a += e;
					loadPos = loadPos + new Vector3 (e,0,0);
				}
				if ((bool) whichChallenge[5]) {
					float e = getSpeed()*(UnityEngine.Random.Range(0,100)/50f);
					c += e;
					loadPos = loadPos + new Vector3 (0,0,e);
				}
				ground.localPosition = new Vector3 (a,b,c);
				platformList.Add(ground);
				// SHRUNK EARTH changes each new block's scale to (3,1,3).
				if ((bool)whichChallenge[8]){
					ground.transform.localScale = new Vector3(3,1,3);
				}
			}
		}
	}
	void updateScoreCard () {
		int high =((GlobalVariableScript) GameObject.Find("PersistantGameObject").GetComponent("GlobalVariableScript")).highScore;
		// Score is the player's z rounded to an int. Whenever it climbs past the stored high
		// score, updateHighscore rewrites the leaderboard file, which repeats on each frame the
		// score rises further.
		if (Convert.ToInt32(transform.localPosition.z) > high) {
			high = Convert.ToInt32(transform.localPosition.z);
			((GlobalVariableScript) GameObject.Find("PersistantGameObject").GetComponent("GlobalVariableScript")).updateHighscore(high);
		}

		string scoreText = "SCORE: " + Convert.ToInt32(transform.localPosition.z).ToString();
		scoreText = scoreText + "\nHIGH SCORE: " + high;
		currentScore.text = scoreText;
	}
	void updateChallengeCard () {
		string challengeText = "CURRENT CHALLENGES:";
		// delayChallenge is the current set and whichChallenge the upcoming one; both index into
		// namedChallenge.
		for (int a = 0; a < delayChallenge.Count; a++){
			if ((bool) delayChallenge[a]) {
				challengeText = challengeText + "\n  " + namedChallenge[a];
			}
		}
		challengeText = challengeText + "\n\nUPCOMING CHALLENGES:";
		for (int a = 0; a < whichChallenge.Count; a++){
			if ((bool) whichChallenge[a]) {
				challengeText = challengeText + "\n  " + namedChallenge[a];
			}
		}
		displayChallenge.text = challengeText;
	}
	void killPlayer()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
	}
	void setUpChallenges ()
	{
		whichChallenge = new ArrayList();
		for (int a = 0; a <= 9; a ++){
			whichChallenge.Add(false);
		}
		delayChallenge = new ArrayList();
		for (int a = 0; a <= whichChallenge.Count; a ++){
			delayChallenge.Add(false);
		}
		namedChallenge = new ArrayList();
		// This order fixes the flag indices read elsewhere: 0 wall, 1 vertical shift, 2 sideways
		// shift, 3 fog, 5 gaps, 6 mines, 8 scale, 9 power-ups. Indices 4 and 7 are not read in
		// this class; getChallenge exposes them.
		namedChallenge.Add("DEATH CUBE WALL");
		namedChallenge.Add("SHIFTING EARTH");
		namedChallenge.Add("SLIDING EARTH");
		namedChallenge.Add("DEEP FOG");
		namedChallenge.Add("INFINITE MOMENTUM");
		namedChallenge.Add("SEPARATING EARTH");
		namedChallenge.Add("MINEFIELD");
		namedChallenge.Add("HIGH GRAVITY");
		namedChallenge.Add("SHRUNK EARTH");
		namedChallenge.Add("SKY WORLD");
	}
	void deathCubeGeneration ()
	{
		if ((bool) whichChallenge[0]) {
			// Once the period is past its halfway point (7 s), up to 20 balls are spawned in a
			// single frame near loadPos: x within ±4, y 1 to 14.75 above, z 0 to 3 ahead.
			while (deathBallWallList.Count <20 && challengeTime > RENDER_TIME/2f){
				Transform ball = Instantiate(deathBall);
				float a = loadPos.x+UnityEngine.Random.Range(-16,17)/4f;
				float b = loadPos.y+UnityEngine.Random.Range(4,60)/4f;
				float c = loadPos.z+UnityEngine.Random.Range(0,10)/3f;
				ball.localPosition = new Vector3 (a,b,c);
				deathBallWallList.Add(ball);
			}
			// Only the oldest entry is checked. It is removed from the list once it is 5 units
			// behind the player, which frees room for another spawn.
			if (deathBallWallList.Count > 0) {
				Vector3 pos = ((Transform)deathBallWallList[0]).transform.localPosition;
				if (pos.z < transform.localPosition.z -5f) {
					deathBallWallList.RemoveAt(0);
				}
			}
		}
		if ((bool) whichChallenge[6]) {
			// Spreads mines over time: with n listed, the next appears once challengeTime passes
			// 0.7·n seconds. So with 0 listed one spawns at once, and with 5 listed the next waits
			// until 3.5 s.
			if (challengeTime > RENDER_TIME*deathBallMineList.Count/20f){
				Transform ball = Instantiate(deathBall);
				float a = loadPos.x+UnityEngine.Random.Range(-10,11)/4f;
				float b = loadPos.y+UnityEngine.Random.Range(2,10)/2f;
				float c = loadPos.z+UnityEngine.Random.Range(0,14)/5f;
				ball.localPosition = new Vector3 (a,b,c);
				deathBallMineList.Add(ball);
			}
			if (deathBallMineList.Count > 0) {
				Vector3 pos = ((Transform)deathBallMineList[0]).transform.localPosition;
				if (pos.z < transform.localPosition.z -5f) {
					deathBallMineList.RemoveAt(0);
				}
			}
		}
	}
	float getSpeed ()
	{
		// Speed and acceleration come from the PlayerManager component on the same object.
		return ((PlayerManager) GetComponent("PlayerManager")).getSpeed();
	}
	float getAcc ()
	{
		return ((PlayerManager) GetComponent("PlayerManager")).getAcc();
	}
	/// <summary>
	/// Reports the upcoming flag, not the one currently in effect.
	/// </summary>
	public bool getChallenge (int num)
	{
		return (bool) whichChallenge[num];
	}
	public float getStartSpeed (){
        return START_SPEED;
    }
	public float getBaseGravity (){
        return BASE_GRAVITY;
    }
}
